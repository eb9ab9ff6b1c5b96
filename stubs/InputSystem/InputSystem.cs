// Stand-in for Unity's Input System package: the event queue that hosts fill through the device controls.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.LowLevel;

namespace UnityEngine.InputSystem {
	public static class InputSystem {
		public static event Action<InputEventPtr, InputDevice> onEvent;
		internal static List<(InputControl control, Vector2 value)> queue = new List<(InputControl, Vector2)>();
		internal static readonly List<InputAction> enabledActions = new List<InputAction>();

		/// <summary>Applies the queued control changes in order, raising onEvent and the enabled actions.</summary>
		public static void Update() {
			var events = queue;
			queue = new List<(InputControl, Vector2)>();
			foreach (var (control, value) in events) {
				control.Apply(value);
				onEvent?.Invoke(new InputEventPtr(typeof(StateEvent)), control.device);
				foreach (InputAction action in enabledActions.ToArray())
					if (action.enabled) action.Refresh();
			}
		}

		internal static void ResetState() {
			Keyboard.current = new Keyboard();
			Mouse.current = new Mouse();
			Gamepad.current = new Gamepad();
			queue.Clear();
			enabledActions.Clear();
		}
	}
}

namespace UnityEngine.InputSystem.LowLevel {
	public struct InputEventPtr {
		readonly Type type;
		internal InputEventPtr(Type type) { this.type = type; }
		public bool IsA<T>() where T : struct => type == typeof(T);
	}

	public struct StateEvent {}
	public struct DeltaStateEvent {}
}
