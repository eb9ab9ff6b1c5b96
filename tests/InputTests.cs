/*
 * Drives the player's DuoController through simulated Input System devices and reads back the
 * PController values it exposes. Start builds the world and player, stores duo and runs a frame,
 * so every test calls it first.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class InputTests : SceneTest {
	DuoController duo;

	void Start() {
		World();
		duo = Player(-3, 0).GetComponent<DuoController>();
		Frames(1);
	}

	[Fact]
	public void GamepadThenKeyboardDriveThePlayerAndSwapHintsAndCursor() {
		Start();
		GameObject pad = Make("Pad"), keys = Make("Keys");
		manager.AddComponent<ControlSchemeReader>();
		ControlTypeEnabler hints = manager.AddComponent<ControlTypeEnabler>();
		hints.controller = pad;
		hints.keyboard = keys;
		Frames(1);
		Assert.True(keys.activeSelf && !pad.activeSelf);
		Gamepad.current.leftStick.Set(Vector2.up);
		Gamepad.current.rightStick.Set(Vector2.right);
		Frames(1);
		// Stick input switches to the controller scheme, swaps the hint objects and hides the
		// cursor.
		Assert.True(ControlSchemeReader.isController && pad.activeSelf && !keys.activeSelf && !Cursor.visible);
		Assert.Equal((Vector2.up, Vector2.right), (duo.controls.Movement, duo.controls.Aim));
		Mouse.current.position.Set(new Vector2(100, 540));
		Frames(1);
		// Moving the mouse shows the cursor but keeps the controller scheme and its hints.
		Assert.True(ControlSchemeReader.isController && Cursor.visible && pad.activeSelf);
		Gamepad.current.leftStick.Set(Vector2.zero);
		Keyboard.current.aKey.Press();
		Frames(1);
		Assert.True(!ControlSchemeReader.isController && keys.activeSelf && !pad.activeSelf);
		// A key press switches back to the keyboard scheme, where A gives left and aim resets to
		// zero.
		Assert.Equal((Vector2.left, Vector2.zero), (duo.controls.Movement, duo.controls.Aim));
	}

	[Fact]
	public void MouseAimsFromTheCharacterOnlyWhenHeldAwayFromItAndTheScreenEdge() {
		Start();
		Vector2 Aim(float x, float y) {
			Mouse.current.position.Set(new Vector2(x, y));
			Frames(1);
			return duo.controls.Aim;
		}
		// Without a held button the mouse gives no aim.
		Assert.Equal(Vector2.zero, Aim(960, 540));
		Mouse.current.leftButton.Press();
		Assert.Equal(Vector2.right, Aim(960, 540));
		Assert.Equal(Vector2.zero, Aim(960 - 2 * 108, 540));
		// Pixel 1 still aims. The outermost pixel rows and columns count as the edge and give
		// zero.
		Assert.Equal(Vector2.left, Aim(1, 540));
		Assert.Equal(Vector2.zero, Aim(0, 540));
		Assert.Equal(Vector2.zero, Aim(1919, 540));
		Assert.Equal(Vector2.zero, Aim(960, 0));
		Assert.Equal(Vector2.zero, Aim(960, 1079));
	}

	[Fact]
	public void ButtonsCountOnlyPastNineTenths() {
		Start();
		Gamepad.current.rightTrigger.Set(0.8f);
		Frames(1);
		// 0.8 on the trigger is not a press, while 0.95 is. The keys map to the other three
		// actions.
		Assert.False(duo.controls.TriggerAction.isPressed);
		Gamepad.current.rightTrigger.Set(0.95f);
		Keyboard.current.spaceKey.Press();
		Keyboard.current.qKey.Press();
		Keyboard.current.eKey.Press();
		Frames(1);
		PController c = duo.controls;
		Assert.True(c.TriggerAction.isPressed && c.SubAction.isPressed && c.Exit.isPressed && c.Speak.isPressed);
	}
}
