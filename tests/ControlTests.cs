/*
 * Checks DuoController, which switches a body between a player-driven and an AI-driven control
 * side, and the readers and mappings built on those controls. Bot builds a possessable body with
 * an AI holder and a gun that counts its shots. The tests then swap sides, add holders that put
 * the controls to sleep, set the universal pause, and check that presses and event subscribers
 * follow each swap. The mapping tests use ScriptableObject mappings to read and write a single
 * control, either on a DuoController or on an AIPController.
 */
using System.Linq;
using FenriVex.Libraries;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class ControlTests : SceneTest {
	/// <summary>
	/// AI side of the bot, taken from its holder.
	/// </summary>
	AIPController ai;
	DuoController bot;
	/// <summary>
	/// Incremented by the gun's OnShoot listener, so every test that calls Bot can count its shots.
	/// </summary>
	int shots;

	void Bot() {
		World();
		Player(-3, 0);
		// The bot is at (3, 2), to the right of the player at (-3, 0). Its gun has cooldown 0, so
		// a held button fires once every frame.
		GameObject body = Body("Bot", roomObjects, villains, 3, 2, 0);
		ai = body.AddComponent<AIPControllerHolder>().controller;
		bot = body.AddComponent<DuoController>();
		body.AddComponent<PossessBody>();
		AddGun(body, BulletPrefab(), 0).OnShoot.AddListener(() => shots++);
		Frames(1);
	}

	static void Fire() {
		// Puts the cursor at the right edge of the screen, so shots aim along +x.
		Mouse.current.position.Set(new Vector2(1900, 540));
		Mouse.current.leftButton.Press();
	}

	/// <summary>
	/// Mappings are ScriptableObjects, so they have to be created through CreateInstance rather
	/// than new.
	/// </summary>
	static T New<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

	[Fact]
	public void PossessedBotFiresOnThePlayersButtonThenOnItsAIAfterExit() {
		Bot();
		tracker.rootPossessor.RequestPossession(bot.GetComponent<PossessBody>());
		Fire();
		// Once possessed, the held button fires once per frame: three frames give three shots.
		Frames(3);
		Assert.Equal(3, shots);
		Mouse.current.leftButton.Release();
		// Q ends the possession. After that the mouse press fires nothing, while an AI press fires
		// straight away, with no frame stepped before the count reaches 4.
		Keyboard.current.qKey.Press();
		Frames(1);
		Mouse.current.leftButton.Press();
		Frames(2);
		Assert.False(bot.isPlayer);
		Assert.Equal(3, shots);
		ai.Aim = Vector2.left;
		ai.TriggerAction.AddPress();
		Assert.Equal(4, shots);
	}

	[Fact]
	public void PressesAndSubscribersFollowEachSwap() {
		Bot();
		int exits = 0;
		// The subscriber is attached through bot.controls. The test expects it to keep firing
		// after each swap, so subscribers move with the active side.
		bot.controls.TriggerAction.Exit += () => exits++;
		ai.Aim = Vector2.right;
		ai.TriggerAction.AddPress();
		bot.SetPController(true);
		Frames(1);
		// The AI press fires once, and the swap to the player side raises Exit on the way out.
		Assert.Equal((1, 1), (shots, exits));
		Fire();
		Frames(2);
		bot.SetPController(false);
		Frames(2);
		// Holding fire for two frames as the player adds two shots, and swapping back raises Exit
		// a second time.
		Assert.Equal((3, 2), (shots, exits));
		bot.SetPController(true);
		// The repeated request still leaves the player side active, and the held button adds one
		// shot.
		bot.SetPController(true);
		Frames(1);
		Assert.Equal(4, shots);
	}

	[Fact]
	public void HoldersAndUniversalPauseFreezeControlsThenRestoreTheSide() {
		Bot();
		PController aiSide = bot.controls;
		GameObject holder = Make("Holder");
		bot.AddHolder(holder.AddComponent<AIPControllerHolder>());
		Frames(1);
		ai.Aim = Vector2.right;
		ai.TriggerAction.AddPress();
		// While a holder is registered the controls are asleep, so the AI press does nothing.
		Assert.IsType<AsleepController>(bot.controls);
		holder.SetActive(false);
		Frames(1);
		// Deactivating the holder gives back the same AI controller object, not a new one.
		Assert.Same(aiSide, bot.controls);
		GameObject cutscene = Make("Cutscene");
		bot.AddHolder(cutscene.AddComponent<AIPControllerHolder>());
		Frames(1);
		bot.SetPController(true);
		// A side requested while asleep is kept back until the holder is destroyed, and is then
		// applied.
		Assert.IsType<AsleepController>(bot.controls);
		Object.Destroy(cutscene);
		Frames(2);
		Assert.IsType<PlayerPController>(bot.controls);
		DuoController.universalPause = true;
		Frames(1);
		Fire();
		Frames(2);
		// Under universal pause the held button fires nothing. After unpausing it fires once
		// within two frames.
		Assert.Equal(0, shots);
		DuoController.universalPause = false;
		Frames(2);
		Assert.IsType<PlayerPController>(bot.controls);
		Assert.Equal(1, shots);
		DuoController.universalPause = true;
		Frames(1);
		// The pause is lifted while the controller is disabled. Re-enabling it must still end with
		// the player side.
		bot.enabled = false;
		DuoController.universalPause = false;
		bot.enabled = true;
		Frames(2);
		Assert.IsType<PlayerPController>(bot.controls);
	}

	[Fact]
	public void WithoutPlayerOrAISideTheControllerSleepsButKeepsSubscribers() {
		// GM_ClassUpdater is added on its own, with no world or player.
		Make("GM").AddComponent<GM_ClassUpdater>();
		DuoController noPlayer = Make("A").AddComponent<DuoController>(), noAI = Make("B").AddComponent<DuoController>();
		noPlayer.canBePlayer = false;
		noPlayer.startAsPlayer = true;
		Frames(1);
		int presses = 0;
		noAI.controls.TriggerAction.During += () => presses++;
		noAI.controls.TriggerAction.AddPress();
		Assert.IsType<AsleepController>(noPlayer.controls);
		// noAI is expected to have canBeAI false, and a press made before it gets a player side
		// reaches no subscriber.
		Assert.False(noAI.canBeAI || presses > 0);
		noAI.SetPController(true);
		Fire();
		Frames(1);
		// After the swap the subscriber added earlier still receives the player's press.
		Assert.Equal(1, presses);
	}

	[Fact]
	public void ReaderRootIsFoundThroughNestedReaders() {
		AIPController root = new AIPController { Movement = Vector2.up };
		PControllerReader inner = new PControllerReader(), outer = new PControllerReader { parent = inner };
		// A reader whose parent is null is itself the root.
		Assert.Same(inner, outer.GetRoot());
		inner.parent = root;
		Assert.Same(root, outer.GetRoot());
		// Values are read through the chain of readers down to the AIPController at the root.
		Assert.Equal(Vector2.up, outer.Movement);
	}

	[Fact]
	public void AIValuesLastOneTickAndOnePressIsReleasedAfterAFrame() {
		Bot();
		ai.Aim = Vector2.right;
		ai.Movement = Vector2.up;
		ai.TriggerAction.AddPress();
		Frames(1);
		// AI values appear in the controls one frame after they are set, and a single press is
		// released by then.
		Assert.Equal((Vector2.right, Vector2.up, 1), (bot.controls.Aim, bot.controls.Movement, shots));
		Assert.False(ai.TriggerAction.isPressed);
		Frames(1);
		// With nothing new set, the next frame clears aim and movement back to zero.
		Assert.Equal((Vector2.zero, Vector2.zero), (bot.controls.Aim, bot.controls.Movement));
		ai.Aim = Vector2.right;
		Object.Destroy(bot.gameObject);
		Frames(2);
		// The value is set after the body is destroyed and the test expects it to stay.
		Assert.Equal(Vector2.right, ai.Aim);
	}

	[Fact]
	public void MappingsReadThePlayersDevices() {
		World();
		DuoController duo = Player().GetComponent<DuoController>();
		PC_AM_BothAxis both = New<PC_AM_BothAxis>();
		Frames(1);
		// At x 960 the cursor is straight above the screen centre, so aim reads up.
		Mouse.current.position.Set(new Vector2(960, 800));
		Mouse.current.leftButton.Press();
		Frames(1);
		// With no movement yet, the combined mapping returns aim.
		Assert.Equal((Vector2.up, Vector2.up), (both.ReadValue(duo), New<PC_AM_Aim>().ReadValue(duo)));
		Keyboard.current.dKey.Press();
		Frames(1);
		// With leftPriority set and movement non-zero, the combined mapping returns movement.
		// Clearing leftPriority makes it return aim.
		Assert.Equal((Vector2.right, Vector2.right), (both.ReadValue(duo), New<PC_AM_Movement>().ReadValue(duo)));
		both.leftPriority = false;
		Assert.Equal(Vector2.up, both.ReadValue(duo));
		Assert.True(New<PC_BM_TriggerAction>().GetAction(duo).isPressed);
	}

	[Fact]
	public void MappingsWriteTheirOwnControlOnly() {
		Bot();
		PC_AM_BothAxis both = New<PC_AM_BothAxis>();
		// With leftPriority the combined mapping writes movement, and without it writes aim. Each
		// single mapping writes only its own axis.
		both.SetValue(ai, Vector2.up);
		New<PC_AM_Aim>().SetValue(ai, Vector2.right);
		Assert.Equal((Vector2.up, Vector2.right), (ai.Movement, ai.Aim));
		both.leftPriority = false;
		both.SetValue(ai, Vector2.left);
		New<PC_AM_Movement>().SetValue(ai, Vector2.down);
		Assert.Equal((Vector2.down, Vector2.left), (ai.Movement, ai.Aim));
		PAction[] actions = { ai.TriggerAction, ai.SubAction, ai.Exit };
		PC_ButtonMapping[] maps = { New<PC_BM_TriggerAction>(), New<PC_BM_SubAction>(), New<PC_BM_Exit>() };
		for (int i = 0; i < 3; i++) {
			maps[i].AddPress(ai, true);
			// GetAction on the bot returns the AI's own action objects, because the bot is on its
			// AI side.
			Assert.Same(actions[i], maps[i].GetAction(bot));
			Assert.Equal(new[] { i == 0, i == 1, i == 2 }, actions.Select(a => a.isPressed));
			// Releasing each press before the next round keeps each mapping's check limited to its
			// own button.
			maps[i].ResetPress(ai);
		}
	}
}
