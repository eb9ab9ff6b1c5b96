/*
 * Covers rooms: switching through exits, id parsing and the registry, resets, completion, titles,
 * the hider, the debugger and travellers. Next builds the world and player, lifts the hero out of
 * the room tree, and adds Room_2 with an entrance at (20, 0). Enter runs RoomSetup for a room and
 * then a frame. Most tests compare RoomProperties and CameraProperties statics after these steps.
 */
using System;
using TMPro;
using UnityEngine;
using Xunit;

public class RoomTests : SceneTest {
	Health hero;

	RoomManager Next() {
		World();
		hero = Player().GetComponent<Health>();
		// Lifts the hero out of the room hierarchy so its place and active state don't follow the
		// room folders.
		hero.transform.SetParent(null);
		RoomManager next = Room(room.transform.parent.gameObject, "Room_2");
		// Left at 0 so the registry takes the id from the name. That is why GetRoomById(2) finds
		// this room.
		next.roomID = 0;
		next.spawnEntrance = Make("Entrance", next.gameObject, 20, 0).transform;
		return next;
	}

	void Enter(RoomManager to) {
		hero.RoomSetup(to);
		Frames(1);
	}

	[Fact]
	public void ExitTakesPlayerToNextRoomPausedForBlend() {
		RoomManager next = Next();
		manager.AddComponent<TimeScaler>();
		GameObject exit = Make("Exit", room.gameObject, 2, 0);
		exit.AddComponent<BoxCollider2D>();
		exit.AddComponent<RoomSwitcher>().toDirection = RoomSwitcher.RoomDirection.forward;
		hero.GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
		Frames(15);
		// Walking into the exit at x = 2 places the hero at the next entrance. It pauses time for
		// the blend, switches folders and camera, and restores time within 2.1 s.
		Assert.Equal((new Vector3(20, 0, 0), 0f, next), (hero.transform.position, Time.timeScale, RoomProperties.currentRoom));
		Assert.Equal((false, true, next.camera), (roomObjects.activeSelf, next.roomObjectFolder.activeSelf, CameraProperties.currentVirtualCamera));
		Seconds(2.1f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void OnlyPossessedTravellerGoesBack() {
		RoomManager next = Next();
		room.spawnExit = Make("Out", room.gameObject, -5, 0).transform;
		RoomSwitcher back = Make("Back", next.roomObjectIndependentFolder, 10, 0).AddComponent<RoomSwitcher>();
		back.gameObject.AddComponent<BoxCollider2D>();
		back.toDirection = RoomSwitcher.RoomDirection.back;
		back.setSpawn = back.pauseUntilTransitionEnds = false;
		GameObject enemy = Body("Enemy", next.roomObjectFolder, villains, 1, 10, 0);
		Frames(1);
		Enter(next);
		hero.transform.position = new Vector3(10, 0, 0);
		Frames(2);
		// Only the hero is sent back, to the first room's spawnExit at -5. The enemy on the
		// switcher stays put. With setSpawn off the spawn point stays zero, and with no pause time
		// stays at 1.
		Assert.Equal((new Vector3(-5, 0, 0), new Vector3(10, 0, 0), Vector2.zero), (hero.transform.position, enemy.transform.position, hero.spawnPoint));
		Assert.Equal((room, room.camera, 1f), (RoomProperties.currentRoom, CameraProperties.currentVirtualCamera, Time.timeScale));
	}

	[Fact]
	public void IdsFromNamesAndRegistry() {
		// The number after the underscore is the id, and a non-number gives 0. A name with no
		// underscore throws.
		Assert.Equal((12, 0), (RoomManager.ParseRoomNum("Room_12"), RoomManager.ParseRoomNum("Room_x")));
		Assert.Throws<IndexOutOfRangeException>(() => RoomManager.ParseRoomNum("Room"));
		RoomManager next = Next();
		Frames(1);
		Assert.Equal((next, room, null, room), (RoomProperties.Instance.GetRoomById(2), RoomProperties.firstRoom, RoomProperties.Instance.GetRoomById(3), RoomProperties.currentRoom));
	}

	[Fact]
	public void ResetRespawnsEligible() {
		Next();
		Health enemy = Body("Enemy", roomObjects, villains, 2, 3, 0).GetComponent<Health>();
		Health kept = Body("Kept", roomObjects, villains, 1).GetComponent<Health>();
		kept.respawnWithRoomReset = false;
		int exits = 0, enters = 0;
		room.Exit += () => exits++;
		room.Enter += () => enters++;
		Frames(1);
		enemy.transform.position = new Vector3(9, 9, 0);
		kept.Die();
		Time.timeScale = 0.5f;
		RoomProperties.Instance.RoomReset(null);
		RoomProperties.Instance.RoomReset(room);
		// Reset with null changes nothing. Reset of the room raises Exit and Enter once each, on
		// top of the first entry, moves the enemy back to its spawn, leaves the opted-out body
		// dead and sets time back to 1.
		Assert.Equal((new Vector3(3, 0, 0), false, 1, 1, 1f), (enemy.transform.position, kept.gameObject.activeSelf, exits, enters - 1, Time.timeScale));
	}

	[Fact]
	public void CompletionAndExitEffectsOnLeaving() {
		RoomManager next = Next();
		Health stays = Body("Stays", roomObjects, villains, 1, 1, 0).GetComponent<Health>();
		stays.remainOnResetIfRoomCompleted = true;
		Health moved = Body("Moved", roomObjects, villains, 3, 2, 0).GetComponent<Health>();
		Health placed = Body("Placed", roomObjects, villains, 1, 3, 0).GetComponent<Health>();
		placed.useRoomCompletedSpawn = true;
		room.roomCompleteSpawn = Make("Done", room.gameObject, 0, 4).transform;
		MarkRoomCompleted mark = Make("Mark", roomObjects).AddComponent<MarkRoomCompleted>();
		GameObject bound = Body("Bound", roomObjects, villains, 1);
		bound.GetComponent<Health>().destroyOnRoomExit = true;
		int completes = 0;
		room.Complete += () => completes++;
		Frames(1);
		mark.MarkForCompletion(true);
		Frames(1);
		// Marking only schedules completion. It takes effect when the room is left.
		Assert.False(room.roomComplete);
		moved.transform.position = new Vector3(5, 0, 0);
		moved.Damage(2);
		Enter(next);
		// Leaving destroys the room-exit-bound body and refills moved from 1 back to 3.
		Assert.Equal((false, 3), ((bool)bound, moved.health));
		Enter(room);
		Assert.Equal((true, false, 1), (room.roomComplete, next.roomComplete, completes));
		stays.Die();
		moved.Die();
		placed.Die();
		RoomProperties.Instance.RoomReset(room);
		// In a completed room a flagged body stays dead, moved respawns where it stood at
		// completion, and placed uses roomCompleteSpawn.
		Assert.Equal((false, new Vector3(5, 0, 0), new Vector3(0, 4, 0)), (stays.gameObject.activeSelf, moved.transform.position, placed.transform.position));
	}

	[Fact]
	public void FirstEnterOnceAndTitleFades() {
		RoomManager next = Next();
		LevelTitler titler = Make("Titler").AddComponent<LevelTitler>();
		TextMeshProUGUI title = titler.titleTextBox = Make("Title").AddComponent<TextMeshProUGUI>();
		titler.subtitleTextBox = Make("Subtitle").AddComponent<TextMeshProUGUI>();
		titler.fadeInCurve = AnimationCurve.Linear(0, 0, 1, 1);
		titler.fadeOutCurve = AnimationCurve.Linear(0, 1, 1, 0);
		room.roomTitle.value = "Cave";
		int first = 0, enters = 0, exits = 0;
		room.onFirstEnter.AddListener(() => first++);
		room.onRoomEnter.AddListener(() => enters++);
		room.onRoomExit.AddListener(() => exits++);
		Seconds(0.5f);
		// The linear fade-in is partway through at 0.5 s and full by 1.5 s.
		Assert.InRange(title.color.a, 0.1f, 0.9f);
		Seconds(1);
		Assert.Equal(("Cave", 1f), (title.text, title.color.a));
		room.roomTitle.value = "Again";
		Enter(next);
		Seconds(8);
		Enter(room);
		Seconds(1);
		// The second entry raises onRoomEnter but not onFirstEnter, and shows no title by default.
		Assert.Equal((1, 2, 1, "", false), (first, enters, exits, title.text, title.gameObject.activeSelf));
		room.displayTitleAfterFirstEnterance = true;
		Enter(next);
		Enter(room);
		Seconds(1);
		// With the flag set, later entries show the current title.
		Assert.Equal(("Again", true), (title.text, title.gameObject.activeSelf));
	}

	[Fact]
	public void HiderFadesRoomInAndOut() {
		RoomManager next = Next();
		GameObject art = Make("Art_2");
		art.AddComponent<SpriteRenderer>();
		art.AddComponent<ColorMachine>();
		RoomHider hider = art.AddComponent<RoomHider>();
		hider.showAnimation = new RoomHider.TransitionValues { curve = AnimationCurve.Linear(0, 1, 1, 0), time = 0.5f };
		hider.hideAnimation = new RoomHider.TransitionValues { curve = AnimationCurve.Linear(0, 0, 1, 1), time = 0.5f };
		Frames(1);
		// The hider starts active at full transparency while the first room is current.
		Assert.Equal((true, 1f), (hider.isActive, hider.transparency));
		Enter(next);
		Frames(10);
		Assert.InRange(hider.transparency, 0.1f, 0.9f);
		Seconds(0.4f);
		// Entering Room_2 runs the 0.5 s hide curve down to 0 and deactivates the hider. Returning
		// runs the show curve back to 1.
		Assert.Equal((false, 0f), (hider.isActive, hider.transparency));
		Enter(room);
		Seconds(0.6f);
		Assert.Equal(1f, hider.transparency);
	}

	[Fact]
	public void DebuggerAndTravellerSpawns() {
		RoomManager next = Next();
		Make("Editor").AddComponent<RoomDebugger>().startingRoom = next;
		Frames(1);
		// A debugger left as editorOnly does not change the starting room here.
		Assert.Same(room, RoomManager.startingRoom);
		RoomDebugger debugger = Make("Build").AddComponent<RoomDebugger>();
		debugger.startingRoom = next;
		debugger.editorOnly = false;
		debugger.jumpToStartingRoom = true;
		Make("Spawn", null, 4, 4).tag = "SpawnPoint";
		GameObject traveller = Make("Traveller");
		traveller.transform.position = new Vector3(0, 0, 3);
		traveller.AddComponent<RoomTraveller>();
		Frames(1);
		traveller.GetComponent<RoomTraveller>().GoToSpawn();
		// With editorOnly off and the jump set, the starting room becomes next and the debugger
		// moves to its entrance. GoToSpawn moves the traveller to the SpawnPoint-tagged object's x
		// and y but keeps its own z.
		Assert.Equal((next, new Vector3(20, 0, 0), new Vector3(4, 4, 3)), (RoomManager.startingRoom, debugger.transform.position, traveller.transform.position));
	}

	[Fact]
	public void CrateHearsCompletionAfterReset() {
		RoomManager next = Next();
		Health crate = Body("Crate", roomObjects, villains, 1, 2, 0).GetComponent<Health>();
		Frames(1);
		RoomProperties.Instance.RoomReset(room);
		room.MarkForCompletion(true);
		crate.transform.position = new Vector3(5, 0, 0);
		Enter(next);
		// Completion after a reset still reaches the crate. Leaving records its current spot as
		// its spawn point.
		Assert.Equal((true, new Vector2(5, 0)), (room.roomComplete, crate.spawnPoint));
	}
}
