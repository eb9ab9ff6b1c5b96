/*
 * Runs scenes frame by frame with simulated mouse and keyboard input to check the aim line that
 * ReflectAim draws for a taken-over bullet, and when PossessAura particles play. Fire builds the
 * whole setup in a fixed order and returns the live bullet's LineRenderer, and Points reads its
 * positions as 2D points for comparisons within 0.01.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class AimTests : SceneTest {
	// The player fires a slow possessable bullet carrying an aim line toward `at` and takes it over.
	LineRenderer Fire(Vector2 at, int reflections = 1) {
		World();
		Bullet bullet = BulletPrefab(1, true);
		GameObject aim = Make("Aim", bullet.gameObject);
		aim.AddComponent<LineRenderer>();
		ReflectAim reflect = aim.AddComponent<ReflectAim>();
		reflect.tracking = bullet.GetComponent<BulletPossess_ChangeDirection>();
		reflect.reflections = reflections;
		// MakePrefab is called only after the Aim child is attached, so the bullet object it gets
		// already carries the line and ReflectAim.
		Engine.MakePrefab(bullet.gameObject);
		Gun gun = AddGun(Player(-4, -2), bullet);
		Frames(1);
		Vector3 cursor = Camera.main.WorldToScreenPoint(at);
		Mouse.current.position.Set(new Vector2(cursor.x, cursor.y));
		Mouse.current.leftButton.Press();
		Seconds(1);
		return gun.activeBullets.Single().GetComponentInChildren<LineRenderer>();
	}

	static Vector2[] Points(LineRenderer line) => Enumerable.Range(0, line.positionCount).Select(i => (Vector2)line.GetPosition(i)).ToArray();

	[Fact]
	public void AimLineBouncesOffAWallAndEndsAtAnEnemy() {
		// Casts leave the surface they start on, as with the game's physics settings.
		Physics2D.queriesStartInColliders = false;
		// The wall spans y 3 to 4, so the expected bounce point at y 2.85 lies just under its
		// lower face.
		GameObject wall = Make("Wall", null, 0, 3.5f);
		wall.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
		LineRenderer line = Fire(new Vector2(0, 2), 2);
		Body("Enemy", roomObjects, villains, 3, 4, 0);
		Frames(1);
		Assert.Equal(new[] { new Vector2(0.85f, 2.85f), new Vector2(3.5f, 0.35f) }, Points(line).Skip(1), (a, b) => (a - b).magnitude < 0.01f);
	}

	[Fact]
	public void OpenAimRunsNoHitRangeAndHidesWhenThePlayerLetsGo() {
		LineRenderer line = Fire(new Vector2(0, 2));
		Vector2[] p = Points(line);
		Assert.Equal(2, p.Length);
		// The open line runs 20 units along the diagonal: 14.14 on each axis, times √2, is about
		// 20.
		Assert.Equal(new Vector2(14.14f, 14.14f), p[1] - p[0], (a, b) => (a - b).magnitude < 0.01f);
		Keyboard.current.qKey.Press();
		Frames(2);
		Assert.False(line.enabled);
	}

	[Fact]
	public void AuraPlaysWhileThePlayerAimsInItsRoom() {
		World();
		Player().AddComponent<BeamSender>();
		RoomManager other = Room(room.transform.parent.gameObject, "Room_2");
		// One aura sits in the current room, one in the other room's independent folder and one in
		// no folder; only the other room's must stay off.
		ParticleSystem here = Aura(roomObjects), there = Aura(other.roomObjectIndependentFolder), free = Aura(null);
		Frames(1);
		Mouse.current.position.Set(new Vector2(1800, 540));
		Mouse.current.leftButton.Press();
		Frames(2);
		Assert.Equal((true, false, true), (here.isPlaying, there.isPlaying, free.isPlaying));
		Mouse.current.leftButton.Release();
		Frames(1);
		Assert.False(here.isPlaying);
	}

	static ParticleSystem Aura(GameObject folder) {
		GameObject aura = Make("Aura", folder);
		ParticleSystem particles = aura.AddComponent<ParticleSystem>();
		// With playOnAwake off and loop on, the system does not start by itself, and once started
		// it does not finish during the test.
		particles.playOnAwake = false;
		particles.loop = true;
		aura.AddComponent<PossessAura>();
		return particles;
	}
}
