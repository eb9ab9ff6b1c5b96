/*
 * Builds the game's input in code as two action maps, Gameplay and Menu, with each action bound to
 * gamepad paths and to keyboard or mouse paths. Enable and Disable switch both maps together. Each
 * Controls instance owns separate actions that read the same devices.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as Unity generates them. Each instance is its own set of actions on the shared devices.
/// </summary>
public class Controls {
	public readonly GameplayActions Gameplay = new GameplayActions();
	public readonly MenuActions Menu = new MenuActions();

	public void Enable() {
		Gameplay.map.Enable();
		Menu.map.Enable();
	}

	public void Disable() {
		Gameplay.map.Disable();
		Menu.map.Disable();
	}

	/// <summary>
	/// Each path becomes a separate binding of the one action, so any of the listed controls drives
	/// it.
	/// </summary>
	static InputAction Add(InputActionMap map, string name, InputActionType type, params string[] paths) {
		InputAction action = map.AddAction(name, type);
		foreach (string path in paths) action.AddBinding(path);
		return action;
	}

	public class GameplayActions {
		internal readonly InputActionMap map = new InputActionMap("Gameplay");
		public readonly InputAction Movement, Aim, AimMouse, MouseAimActivate, TriggerAction, SubAction, Exit, Speak;

		public GameplayActions() {
			Movement = Add(map, "Movement", InputActionType.Value, "<Gamepad>/leftStick");
			Movement.AddCompositeBinding("2DVector").With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
				.With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d");
			Aim = Add(map, "Aim", InputActionType.Value, "<Gamepad>/rightStick");
			AimMouse = Add(map, "AimMouse", InputActionType.Value, "<Mouse>/position");
			// Mouse aim counts while the left button is held.
			MouseAimActivate = Add(map, "MouseAimActivate", InputActionType.Button, "<Mouse>/leftButton");
			// The left mouse button is bound here and to MouseAimActivate, so one click both fires
			// and turns mouse aim on.
			TriggerAction = Add(map, "TriggerAction", InputActionType.Button, "<Gamepad>/rightTrigger", "<Mouse>/leftButton");
			// buttonSouth and space are also bound to Menu.Continue, and Enable turns both maps
			// on, so one press drives both actions.
			SubAction = Add(map, "SubAction", InputActionType.Button, "<Gamepad>/buttonSouth", "<Keyboard>/space");
			Exit = Add(map, "Exit", InputActionType.Button, "<Gamepad>/buttonEast", "<Keyboard>/q");
			Speak = Add(map, "Speak", InputActionType.Button, "<Gamepad>/buttonWest", "<Keyboard>/e");
		}
	}

	public class MenuActions {
		internal readonly InputActionMap map = new InputActionMap("Menu");
		public readonly InputAction Continue, ShowFPS, Pause;

		public MenuActions() {
			Continue = Add(map, "Continue", InputActionType.Button, "<Gamepad>/buttonSouth", "<Keyboard>/space", "<Keyboard>/enter");
			ShowFPS = Add(map, "ShowFPS", InputActionType.Button, "<Keyboard>/f3");
			Pause = Add(map, "Pause", InputActionType.Button, "<Keyboard>/escape", "<Gamepad>/start");
		}
	}
}
