// Stand-in for Unity's Input System package: the keyboard, mouse and gamepad, whose controls hosts set.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem {
	public class InputControl {
		public InputDevice device { get; internal set; }
		internal Vector2 v;
		internal virtual void Apply(Vector2 value) { v = value; }
		/// <summary>Stand-in only: the change is applied at the next InputSystem.Update.</summary>
		protected void Queue(Vector2 value) { InputSystem.queue.Add((this, value)); }
	}

	public abstract class InputDevice {
		internal readonly Dictionary<string, InputControl> controls = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);
		protected T Add<T>(string name) where T : InputControl, new() {
			T control = new T { device = this };
			controls[name] = control;
			return control;
		}
	}

	public class Keyboard : InputDevice {
		/// <summary>
		/// Keyboard.current is never null in this stub, whereas the Input System gives null when no
		/// keyboard is attached; Mouse and Gamepad behave the same way here.
		/// </summary>
		public static Keyboard current { get; internal set; } = new Keyboard();
		public readonly ButtonControl spaceKey, enterKey, escapeKey, wKey, aKey, sKey, dKey, qKey, eKey, f3Key;
		public Keyboard() {
			spaceKey = Add<ButtonControl>("space");
			enterKey = Add<ButtonControl>("enter");
			escapeKey = Add<ButtonControl>("escape");
			wKey = Add<ButtonControl>("w");
			aKey = Add<ButtonControl>("a");
			sKey = Add<ButtonControl>("s");
			dKey = Add<ButtonControl>("d");
			qKey = Add<ButtonControl>("q");
			eKey = Add<ButtonControl>("e");
			f3Key = Add<ButtonControl>("f3");
		}
	}

	public class Mouse : InputDevice {
		public static Mouse current { get; internal set; } = new Mouse();
		public readonly Vector2Control position;
		public readonly ButtonControl leftButton, rightButton;
		public Mouse() {
			position = Add<Vector2Control>("position");
			leftButton = Add<ButtonControl>("leftButton");
			rightButton = Add<ButtonControl>("rightButton");
		}
	}

	public class Gamepad : InputDevice {
		public static Gamepad current { get; internal set; } = new Gamepad();
		public readonly Vector2Control leftStick, rightStick;
		public readonly ButtonControl buttonSouth, buttonEast, buttonWest, rightTrigger, startButton;
		public Gamepad() {
			leftStick = Add<Vector2Control>("leftStick");
			rightStick = Add<Vector2Control>("rightStick");
			buttonSouth = Add<ButtonControl>("buttonSouth");
			buttonEast = Add<ButtonControl>("buttonEast");
			buttonWest = Add<ButtonControl>("buttonWest");
			rightTrigger = Add<ButtonControl>("rightTrigger");
			startButton = Add<ButtonControl>("start");
		}
	}
}

namespace UnityEngine.InputSystem.Controls {
	public class ButtonControl : InputControl {
		int frame = -1;
		public bool isPressed => v.x >= .5f;
		public bool wasPressedThisFrame => frame == Time.frameCount;
		/// <summary>
		/// Press, Release and Set exist only in this stub. The Input System's ButtonControl has no
		/// setters, and device state arrives through input events.
		/// </summary>
		public void Press() => Set(1);
		public void Release() => Set(0);
		public void Set(float value) => Queue(new Vector2(value, 0));
		internal override void Apply(Vector2 value) {
			if (value.x >= .5f && !isPressed) frame = Time.frameCount;
			base.Apply(value);
		}
	}

	public class Vector2Control : InputControl {
		public void Set(Vector2 value) => Queue(value);
	}
}
