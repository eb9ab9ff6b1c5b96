/*
 * Checks Health deaths and respawns and the EntityRespawner, which revives dead entities after a
 * cooldown near its own position. Tests kill entities by shooting them or by calling Die directly,
 * then step time and check activity, position, health, velocity and the respawner's list.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class EntityTests : SceneTest {
	/// <summary>
	/// Turns a world point into a screen point so the mouse aims at it, then holds fire.
	/// </summary>
	internal static void FireAt(Vector3 target) {
		Vector3 aim = Camera.main.WorldToScreenPoint(target);
		Mouse.current.position.Set(new Vector2(aim.x, aim.y));
		Mouse.current.leftButton.Press();
	}

	[Fact]
	public void ShotEnemyDiesAndRespawnerRevivesIt() {
		World();
		AddGun(Player(-3, 0), BulletPrefab());
		// The enemy has 1 health and stands at (3, 0). The respawner stands at (3, 2) with a 1 s
		// cooldown.
		Health enemy = Body("Enemy", roomObjects, villains, 1, 3, 0).GetComponent<Health>();
		EntityRespawner respawner = Make("Respawner", roomObjects, 3, 2).AddComponent<EntityRespawner>();
		respawner.entities.Add(enemy);
		respawner.cooldownTime = 1;
		Frames(1);
		FireAt(enemy.transform.position);
		Seconds(0.8f);
		Mouse.current.leftButton.Release();
		Assert.False(enemy.gameObject.activeSelf);
		Seconds(0.8f);
		// After the 0.8 s the enemy has been dead, another 0.8 s passes the cooldown. It comes
		// back at the respawner's position with its health restored to 1.
		Assert.Equal((true, new Vector3(3, 2, 0), 1), (enemy.gameObject.activeSelf, enemy.transform.position, enemy.health));
	}

	[Fact]
	public void DeathOnceRespawnOnlyDeadUnlessForced() {
		Health enemy = Body("Enemy", null, null, 3, 2, 0).GetComponent<Health>();
		int deaths = 0, respawns = 0;
		enemy.death += e => deaths++;
		enemy.onRespawn.AddListener(() => respawns++);
		Frames(1);
		enemy.Damage(1);
		// Respawn does nothing to a living entity: health stays 2 and no respawn is counted.
		enemy.Respawn(new Vector2(5, 5));
		Assert.Equal((2, 0), (enemy.health, respawns));
		enemy.Die();
		enemy.Die();
		// Dying twice counts only one death.
		Assert.Equal((1, false), (deaths, enemy.gameObject.activeSelf));
		enemy.Respawn(new Vector2(5, 5));
		// Respawning a dead entity moves it to the point and restores its full 3 health.
		Assert.Equal((new Vector3(5, 5, 0), 3, 1), (enemy.transform.position, enemy.health, respawns));
		enemy.Respawn(true);
		// Forced respawn works on a living entity too. It counts a death and returns the entity to
		// its start at x 2.
		Assert.Equal((2, new Vector3(2, 0, 0), true), (deaths, enemy.transform.position, enemy.gameObject.activeSelf));
		enemy.destroyOnDeath = true;
		enemy.Die();
		Frames(1);
		// With destroyOnDeath set the object is destroyed by the next frame, so the Unity null
		// check is true.
		Assert.True(!enemy);
	}

	[Fact]
	public void RespawnerScattersPushesDropsDestroyed() {
		Entity[] bodies = { Body("A", null, null, 1).GetComponent<Health>(), Body("B", null, null, 1).GetComponent<Health>() };
		EntityRespawner respawner = Make("Respawner", null, 4, 0).AddComponent<EntityRespawner>();
		respawner.entities.AddRange(bodies);
		respawner.spawnRadius = 2;
		respawner.cooldownTime = 0.1f;
		respawner.addForceToSpawnedObject = new Vector2(0, 3);
		int respawns = 0;
		respawner.onRespawn.AddListener(() => respawns++);
		Frames(1);
		bodies[0].Die();
		bodies[1].destroyOnDeath = true;
		bodies[1].Die();
		Frames(8);
		// The destroyed body is dropped from the list and only the other is respawned.
		Assert.Equal((1, 1), (respawner.entities.Count, respawns));
		Assert.InRange(Vector2.Distance(bodies[0].transform.position, new Vector2(4, 0)), 0.01f, 2);
		// The respawned body lands within radius 2 of the respawner at (4, 0), and its velocity is
		// set to the configured (0, 3).
		Assert.Equal(new Vector2(0, 3), bodies[0].GetComponent<Rigidbody2D>().velocity);
	}

	[Fact]
	public void RespawnerRevivesAfterRemovalOrHiding() {
		GameObject folder = Make("Folder");
		Entity moth = Body("Moth", null, null, 1).GetComponent<Health>(), bat = Body("Bat", null, null, 1).GetComponent<Health>();
		moth.destroyOnDeath = true;
		EntityRespawner respawner = Make("Respawner", folder, 4, 0).AddComponent<EntityRespawner>();
		respawner.entities.AddRange(new[] { moth, bat });
		respawner.cooldownTime = 0.5f;
		Frames(1);
		bat.Die();
		moth.Die();
		Seconds(0.6f);
		// After its first respawn the bat is killed again and revived once more, so respawning
		// repeats.
		bat.Die();
		Seconds(0.6f);
		Assert.True(bat.gameObject.activeSelf);
		bat.Die();
		Seconds(0.2f);
		// Hiding and showing the respawner's parent mid-cooldown still leaves the bat revived
		// afterwards.
		folder.SetActive(false);
		folder.SetActive(true);
		Seconds(0.6f);
		Assert.True(bat.gameObject.activeSelf);
	}
}
