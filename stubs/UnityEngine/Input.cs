// Stand-in for the Unity engine: the legacy Input class, reading the Input System stand-in's devices.
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine {
	public static class Input {
		public static Vector3 mousePosition => Mouse.current.position.v;
		/// <summary>True during the frame the key went down.</summary>
		public static bool GetKeyDown(KeyCode key) => Key(key).wasPressedThisFrame;
		/// <summary>0 is the left button, 1 the right one.</summary>
		public static bool GetMouseButtonDown(int button) => (button == 0 ? Mouse.current.leftButton : Mouse.current.rightButton).wasPressedThisFrame;
		static ButtonControl Key(KeyCode key) => (ButtonControl)Keyboard.current.controls[key == KeyCode.Return ? "enter" : key.ToString()];
	}

	public enum KeyCode { Space, Return, Escape, A, D, E, Q, S, W, F3 }
}
