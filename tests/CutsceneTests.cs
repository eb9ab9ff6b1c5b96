/*
 * Checks cutscene movement and HUD hiding. CutsceneOverride walks the player to points and takes
 * control away while it does. CutsceneManager plays scene actions relative to a root and hands
 * control back when the cutscene ends. UI_Hider slides a HUD object to a hidden offset or point
 * and back. Walker builds the player and walker used by the movement tests, and Hider builds a HUD
 * with linear curves.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class CutsceneTests : StoryTest {
	GameObject player;
	DuoController duo;
	CutsceneOverride walker;

	void Walker(float x, float speed) {
		World();
		player = Player(x, 0);
		duo = player.GetComponent<DuoController>();
		walker = player.AddComponent<CutsceneOverride>();
		walker.moveSpeed = speed;
		// Adds the RunSpeed float parameter to the player's animator.
		player.AddComponent<Animator>().AddParameter("RunSpeed", AnimatorControllerParameterType.Float);
	}

	/// <summary>
	/// The hidden position (0, 2) is used as an offset from the start: a HUD at y 5 hides at y 7.
	/// In world space it is an absolute point instead.
	/// </summary>
	static UI_Hider Hider(float y) {
		UI_Hider hider = Make("HUD", null, 0, y).AddComponent<UI_Hider>();
		hider.hideAnimation = hider.showAnimation = AnimationCurve.Linear(0, 0, 1, 1);
		hider.hidePosition = new Vector2(0, 2);
		return hider;
	}

	[Fact]
	public void TalkingToTheGuardWalksThePlayerToHimAndHidesTheHud() {
		Walker(1, 2);
		Speaker(player, "Botley").canSpeakAsPlayer = true;
		DialogueSpeaker guard = Speaker(Make("Guard", null, 3), "Guard", "Talk");
		// The guard is at x 3, so the action's (-1, 0) walks the player from x 1 to x 2. At speed
		// 2 that takes 0.5 s, which is why the player is part way there after 0.2 s.
		guard.cutscene.sceneActions = new[] { new Cutscene.SceneAction(new Vector2(-1, 0), true) };
		UI_Hider hud = Hider(5);
		Runner("title: Talk\n---\nGuard: Halt!\n===");
		Frames(2);
		Tap(Keyboard.current.eKey);
		Seconds(0.2f);
		Assert.InRange(player.transform.position.x, 1.1f, 1.9f);
		Assert.False(duo.isPlayer);
		Assert.Null(guard.dialogueBubble);
		Seconds(1);
		Assert.Equal(new Vector3(0, 7, 0), hud.transform.position);
		// The walk has ended, the HUD is hidden and the guard is speaking. Space ends the
		// dialogue, the HUD returns to y 5 and control goes back to the player.
		Assert.InRange(player.transform.position.x, 1.95f, 2);
		Assert.Equal("Halt!", guard.dialogueBubble.textBox.text);
		Tap(Keyboard.current.spaceKey);
		Seconds(0.5f);
		Assert.Equal(new Vector3(0, 5, 0), hud.transform.position);
		Assert.True(duo.isPlayer);
		Assert.False(CutsceneManager.Instance.cutsceneActive);
	}

	[Fact]
	public void NextPlaysEachSceneCutsLongWalksAndEndsWithItsEvents() {
		Walker(0, 5);
		Transform root = Make("Root", null, 2, 2).transform;
		// Actions are relative to the root at (2, 2). The first target is (3, 2), which walk speed
		// 5 reaches within a second. The second target lies far below.
		Cutscene cutscene = new Cutscene { sceneActions = new[] { new Cutscene.SceneAction(new Vector2(1, 0), true), new Cutscene.SceneAction(new Vector2(3, -20), false) } };
		CutsceneManager cutscenes = CutsceneManager.Instance;
		int starts = 0, ends = 0;
		Frames(1);
		cutscenes.Start += () => starts++;
		cutscenes.End += () => ends++;
		cutscenes.Play(cutscene, root);
		Seconds(1);
		Assert.True((player.transform.position - new Vector3(3, 2, 0)).magnitude < 0.06f);
		Assert.False(cutscenes.isPlaying);
		Assert.False(duo.isPlayer);
		// Next plays the second action. The test expects the long walk to stop near y -3 with the
		// index at 1, instead of running on to its far point.
		cutscenes.Next(root);
		Seconds(2);
		Assert.Equal(1, cutscenes.sceneActionIndex);
		Assert.InRange(player.transform.position.y, -3.2f, -2.8f);
		Assert.False(walker.isMoving);
		Assert.Equal((2, 0), (starts, ends));
		cutscenes.Next(root);
		cutscenes.Next(root);
		// Two more calls to Next end the cutscene: End fires once and control returns to the
		// player.
		Assert.Equal((2, 1), (starts, ends));
		Assert.False(cutscenes.cutsceneActive);
		Assert.True(duo.isPlayer);
	}

	[Fact]
	public void EndingACutsceneMidWalkStopsTheWalkAndHandsControlBack() {
		Walker(0, 2);
		Frames(1);
		CutsceneManager.Instance.Play(new Cutscene { sceneActions = new[] { new Cutscene.SceneAction(new Vector2(1, 0), false) } }, player.transform);
		Frames(5);
		CutsceneManager.Instance.EndCutscene();
		Seconds(1);
		// At speed 2 the player has gone only a little way when the cutscene is ended, and stays
		// there instead of finishing the walk.
		Assert.InRange(player.transform.position.x, 0.1f, 0.3f);
		Assert.False(walker.isMoving);
		Assert.True(duo.isPlayer);
	}

	[Fact]
	public void AWalkOutsideACutsceneHandsControlBackAndKeepsItsPoint() {
		Walker(0, 2);
		Frames(1);
		walker.MoveToPoint(new Vector2(1, 0));
		Frames(2);
		Assert.False(duo.isPlayer);
		// The second call passes false and the test expects the first point, x 1, to be kept.
		walker.MoveToPoint(new Vector2(-1, 0), false);
		Seconds(1);
		Assert.InRange(player.transform.position.x, 0.95f, 1);
		Assert.True(duo.isPlayer);
		Assert.False(walker.isActive);
	}

	[Fact]
	public void WorldSpaceHiderStartsHiddenAtItsPointAndReturnsThere() {
		World();
		Player();
		UI_Hider hud = Hider(5);
		// In world space, starting hidden puts the HUD at the point (0, 2) itself rather than at
		// an offset from y 5.
		hud.startHidden = hud.useWorldSpace = true;
		Frames(1);
		Assert.Equal(new Vector3(0, 2, 0), hud.transform.position);
		hud.Show();
		Seconds(0.5f);
		Assert.Equal(new Vector3(0, 5, 0), hud.transform.position);
		hud.Hide();
		Seconds(0.5f);
		Assert.Equal(new Vector3(0, 2, 0), hud.transform.position);
	}

	[Fact]
	public void AHiderReachesItsPointAtAnyFrameTime() {
		World();
		Player();
		UI_Hider hud = Hider(5);
		Frames(1);
		hud.Hide();
		// Ten frames of 0.03 s each are enough for the HUD to land exactly on y 7.
		Frames(10, 0.03f);
		Assert.Equal(new Vector3(0, 7, 0), hud.transform.position);
	}
}
