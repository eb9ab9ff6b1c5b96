// Stand-in for Unity's Input System package: actions and action maps, bound to device controls by path.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem {
	public enum InputActionType { Value, Button, PassThrough }

	public class InputAction {
		public struct CallbackContext {
			public InputAction action { get; internal set; }
		}

		/// <summary>A "2DVector" composite: parts Up, Down, Left and Right, each a button path.</summary>
		public struct CompositeSyntax {
			internal string[] parts;
			public CompositeSyntax With(string name, string binding) {
				parts[Array.IndexOf(PartNames, name.ToLowerInvariant())] = binding;
				return this;
			}
		}
		static readonly string[] PartNames = { "up", "down", "left", "right" };

		public string name { get; }
		public InputActionType type { get; }
		public event Action<CallbackContext> started, performed, canceled;
		readonly List<string[]> bindings = new List<string[]>();
		Vector2 last;
		int frame = -1;

		public InputAction(string name = null, InputActionType type = default, string binding = null) {
			this.name = name;
			this.type = type;
			if (binding != null) AddBinding(binding);
		}

		public bool enabled => InputSystem.enabledActions.Contains(this);
		/// <summary>Performed during this frame.</summary>
		public bool triggered => enabled && frame == Time.frameCount;

		public void Enable() {
			if (enabled) return;
			InputSystem.enabledActions.Add(this);
			last = Value();
		}
		/// <summary>
		/// Disabling raises no canceled event in this stub, unlike the Input System, which cancels
		/// an action that is in progress.
		/// </summary>
		public void Disable() => InputSystem.enabledActions.Remove(this);

		public void AddBinding(string path) => bindings.Add(new[] { path });
		public CompositeSyntax AddCompositeBinding(string composite) {
			string[] parts = new string[4];
			bindings.Add(parts);
			return new CompositeSyntax { parts = parts };
		}

		/// <summary>float or Vector2; a disabled action reads the default.</summary>
		public T ReadValue<T>() where T : struct {
			Vector2 v = enabled ? Value() : Vector2.zero;
			// ReadValue<float> returns the x component of any binding here, where the Input System
			// throws if the type does not match the control's value type.
			return (T)(typeof(T) == typeof(float) ? v.x : (object)v);
		}

		/// <summary>The bound control of largest magnitude; a composite gives its normalised digital vector.</summary>
		Vector2 Value() {
			Vector2 best = Vector2.zero;
			foreach (string[] b in bindings) {
				Vector2 v = b.Length == 1 ? Control(b[0]).v
					: new Vector2(Part(b[3]) - Part(b[2]), Part(b[0]) - Part(b[1])).normalized;
				if (v.sqrMagnitude > best.sqrMagnitude) best = v;
			}
			return best;
		}
		static float Part(string path) => path != null && Control(path).v.x >= .5f ? 1 : 0;
		static InputControl Control(string path) {
			int i = path.IndexOf('>');
			string layout = path.Substring(1, i - 1);
			InputDevice device = layout == "Keyboard" ? Keyboard.current : layout == "Mouse" ? Mouse.current : (InputDevice)Gamepad.current;
			return device.controls[path.Substring(i + 2)];
		}

		/// <summary>Called after each input event: raises the phase changes since the last value.</summary>
		internal void Refresh() {
			Vector2 v = Value(), old = last;
			if (v == old) return;
			last = v;
			if (type == InputActionType.Button) {
				bool pressed = v.magnitude >= .5f;
				if (pressed == old.magnitude >= .5f) return;
				if (!pressed) { Raise(canceled); return; }
				Raise(started);
			} else if (type == InputActionType.Value) {
				if (v == Vector2.zero) { Raise(canceled); return; }
				if (old == Vector2.zero) Raise(started);
			}
			frame = Time.frameCount;
			Raise(performed);
		}
		void Raise(Action<CallbackContext> e) => e?.Invoke(new CallbackContext { action = this });
	}

	public class InputActionMap {
		readonly List<InputAction> actions = new List<InputAction>();
		public string name { get; }
		public InputActionMap(string name = null) { this.name = name; }
		public InputAction AddAction(string name, InputActionType type = default, string binding = null) {
			InputAction action = new InputAction(name, type, binding);
			actions.Add(action);
			return action;
		}
		public void Enable() => actions.ForEach(a => a.Enable());
		public void Disable() => actions.ForEach(a => a.Disable());
	}
}
