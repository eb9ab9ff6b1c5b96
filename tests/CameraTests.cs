/*
 * Checks camera behaviours in a built scene: the aim object that leads the camera, door-triggered
 * camera switches, following a target group with a locked axis, a collider sized to the view, and
 * screen shake. Each test builds the world and player through SceneTest helpers, drives the
 * simulated mouse and keyboard, steps frames or seconds, and then asserts on the main camera or on
 * the component under test. Input has to be set before the frames that should read it are stepped.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class CameraTests : SceneTest {
	/// <summary>
	/// Shared setup that makes the room camera follow a new CameraAim and places the mouse to the
	/// right of the screen centre, so aiming points along +x.
	/// </summary>
	CameraAim Aim() {
		World();
		Player();
		CameraAim aim = Make("Aim").AddComponent<CameraAim>();
		room.camera.Follow = aim.transform;
		Mouse.current.position.Set(new Vector2(1800, 540));
		return aim;
	}

	[Fact]
	public void AimingWithTheMouseLeadsTheCameraAheadOfThePlayer() {
		Aim();
		// Two frames let the scene settle before the press. Once aiming, the test expects the
		// camera 10 units right of the player at the usual -10 depth.
		Frames(2);
		Mouse.current.leftButton.Press();
		Frames(3);
		Assert.Equal(new Vector3(10, 0, -10), Camera.main.transform.position);
	}

	[Fact]
	public void LeadEasesByMovementAndHalvesWhenAimingWhileMoving() {
		CameraAim aim = Aim();
		// With smoothing 3 the lead eases in while D is held: x is 4 after one frame and 8 after
		// the next. Pressing fire while moving brings it to 5, and clearing active drops it to 0.
		aim.smoothing = 3;
		Keyboard.current.dKey.Press();
		Frames(1);
		Assert.Equal(4, aim.transform.position.x);
		Frames(1);
		Assert.Equal(8, aim.transform.position.x);
		Mouse.current.leftButton.Press();
		Frames(1);
		Assert.Equal(5, aim.transform.position.x);
		aim.active = false;
		Frames(1);
		Assert.Equal(0, aim.transform.position.x);
	}

	[Fact]
	public void CameraSwitchHandsOverTheCameraAndHoldsTimeUntilTheBlendEnds() {
		World();
		GameObject player = Player();
		manager.AddComponent<TimeScaleEffect>();
		RoomManager next = Room(room.transform.parent.gameObject, "Room_2");
		next.transform.position = new Vector3(20, 0, 0);
		GameObject door = Make("Door", null, 10);
		door.AddComponent<BoxCollider2D>().isTrigger = true;
		door.AddComponent<CameraSwitch>().setCamera = next.camera;
		// The door sits at x 10 and the next room at x 20. After 1.9 s on the door the blend is
		// still running: time is held at 0, the old camera is inactive and the priorities have
		// swapped to 0 and 10. Another 0.2 s ends the blend, so time runs again and the camera
		// sits at x 20.
		Seconds(2.1f);
		player.transform.position = door.transform.position;
		Seconds(1.9f);
		Assert.Equal(0, Time.timeScale);
		Assert.False(room.camera.gameObject.activeSelf);
		Assert.Equal((0, 10), (room.camera.Priority, next.camera.Priority));
		Assert.Same(next.camera, CameraProperties.currentVirtualCamera);
		Seconds(0.2f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(20, Camera.main.transform.position.x);
	}

	[Fact]
	public void TargetGroupFollowedOnEnableWithLockedAxis() {
		World();
		Player();
		// The group is at (3, 4). Only x follows it, because the Y lock pins the camera's y to -1.
		Make("Group", null, 3, 4).tag = "TargetGroup";
		room.camera.gameObject.AddComponent<FollowCameraAimOnEnable>().onEnable = true;
		LockDimensions locks = room.camera.gameObject.AddComponent<LockDimensions>();
		locks.Y.locked = true;
		locks.Y.lockedPosition = -1;
		Frames(1);
		Assert.Equal(new Vector3(3, -1, -10), Camera.main.transform.position);
	}

	[Fact]
	public void ColliderCoversTheViewAndFollowsTheResolution() {
		World();
		Player();
		BoxColliderToCameraSize fit = Make("View").AddComponent<BoxColliderToCameraSize>();
		fit.sizeOffset = Vector2.one;
		Frames(1);
		BoxCollider2D box = fit.GetComponent<BoxCollider2D>();
		// With sizeOffset one on each axis, the 17.78 by 10 view becomes 18.78 by 11. At a square
		// 1080 by 1080 resolution the width drops to the height, giving 11 by 11.
		Assert.Equal(new Vector2(18.78f, 11), box.size, (a, b) => (a - b).magnitude < 0.01f);
		room.camera.transform.position = new Vector3(20, 0, 0);
		Frames(1);
		Screen.SetResolution(1080, 1080, false);
		Frames(1);
		Assert.Equal(new Vector2(11, 11), box.size, (a, b) => (a - b).magnitude < 0.01f);
	}

	[Fact]
	public void ShakeKeepsItsOriginAndEndsInUnscaledTime() {
		CameraShake shake = Make("Shake", null, 1, 2).AddComponent<CameraShake>();
		Frames(1);
		// With time scale 0 the shake still moves the object, so it runs in unscaled time. The
		// second shake lasts 0.5 s, and after 0.6 s the local position is back at its origin (1,
		// 2, 0).
		shake.Shake(0.5f, 10);
		Time.timeScale = 0;
		Frames(2);
		Assert.NotEqual(new Vector3(1, 2, 0), shake.transform.localPosition);
		shake.Shake(0.5f, 10);
		Seconds(0.6f);
		Assert.Equal(new Vector3(1, 2, 0), shake.transform.localPosition);
	}
}
