/*
 * Each test arms the gun with a bullet prefab, fires, advances simulated time with Seconds or
 * Frames, and asserts on bullet, enemy and gun state. A destroyed bullet reads as false through
 * Unity's object-to-bool conversion.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class BulletTests : CombatTest {
	[Fact]
	public void BulletFliesAtItsSpeedAndDiesDamagingTheEnemyItHits() {
		Arm(BulletPrefab(5));
		Health enemy = Enemy(3);
		Bullet shot = Fire();
		Seconds(0.2f);
		Assert.Equal(1, shot.transform.position.x, 3);
		Seconds(0.4f);
		Assert.Equal(1, enemy.health);
		Assert.False(shot);
		Assert.Empty(gun.activeBullets);
	}

	[Fact]
	public void BulletDiesAtItsLifespanOrSoonAfterLeavingTheScreen() {
		Bullet prefab = BulletPrefab(1);
		prefab.lifespan = 0.5f;
		Arm(prefab, 0.1f);
		// In a frame of its own, so no local of this one keeps the dead bullet reachable.
		[MethodImpl(MethodImplOptions.NoInlining)]
		System.WeakReference Expired() {
			Bullet first = Fire();
			Seconds(0.6f);
			Assert.False(first);
			return new System.WeakReference(first);
		}
		System.WeakReference gone = Expired();
		// The prefab is changed after arming, and the next shot must follow it. With an 8 s
		// lifespan, a death between 3.3 and 3.7 s can only come from leaving the screen.
		prefab.lifespan = 8;
		prefab.speed = 10;
		Bullet shot = Fire();
		Seconds(3.3f);
		Assert.True(shot);
		Seconds(0.4f);
		Assert.False(shot);
		// Collecting after the bullet dies checks that nothing, such as the gun's active list,
		// still holds it.
		System.GC.Collect();
		Assert.False(gone.IsAlive);
	}

	[Fact]
	public void DamageGrowsWithTheSpeedBoostWithinOneToFourTimes() {
		Arm(BulletPrefab(4), 0.1f);
		Health enemy = Enemy(2, 0, 20);
		// Each pair is a speed multiplier and the health one hit must cost: 0.5 still costs 1, 2.9
		// costs 2 rather than 3, and 9 stops at 4.
		foreach ((float boost, int damage) in new[] { (0.5f, 1), (2.9f, 2), (9f, 4) }) {
			int before = enemy.health;
			Fire().speed *= boost;
			Seconds(1);
			Assert.Equal(damage, before - enemy.health);
		}
	}

	[Fact]
	public void BulletSparesItsShooterAndSurvivesAHitLosingHealthWhenNotDieOnEntityHit() {
		Bullet prefab = BulletPrefab(5);
		prefab.dieOnEntityHit = false;
		prefab.GetComponent<Health>().maxHealth = 3;
		Arm(prefab);
		Health enemy = Enemy(3);
		Bullet shot = Fire();
		while (enemy.health == 2 && Time.time < 1) Frames(1);
		Assert.Equal(1, enemy.health);
		Assert.Equal(2, shot.health.health);
		Assert.True(new Vector2(-1, 0) == shot.bulletDirection);
		Assert.Equal(6, player.GetComponent<Health>().health);
	}

	[Fact]
	public void BodyWithAHitboxIsHitOnlyThroughIt() {
		Arm(BulletPrefab(5));
		Health enemy = Enemy(2);
		Make("Hitbox", enemy.gameObject, 4).AddComponent<BoxCollider2D>().gameObject.AddComponent<Hitbox>();
		Fire();
		Seconds(0.5f);
		Assert.Equal(2, enemy.health);
		Seconds(0.3f);
		Assert.Equal(1, enemy.health);
	}

	[Fact]
	public void BoostOrExitWithADirectionHeldTurnsAndSpeedsTheBulletOnce() {
		Arm(BulletPrefab(10, possessable: true), 0.1f);
		foreach (var leave in new[] { Keyboard.current.spaceKey, Keyboard.current.qKey }) {
			Bullet shot = Fire();
			Keyboard.current.wKey.Press();
			leave.Press();
			Frames(1);
			// 12.5 is 1.25 times the 10 passed to BulletPrefab, and W turns the bullet straight
			// up.
			Assert.Equal((12.5f, new Vector2(0, 1)), (shot.speed, shot.bulletDirection));
			Keyboard.current.wKey.Release();
			leave.Release();
			Seconds(0.2f);
		}
	}

	[Fact]
	public void BulletBouncesOffOneWallAndThenOffAnother() {
		// Casts leave the surface they start on, as with the game's physics settings.
		Physics2D.queriesStartInColliders = false;
		Bullet prefab = BulletPrefab(5);
		prefab.GetComponent<Health>().maxHealth = 3;
		Arm(prefab);
		foreach ((float x, float y, Vector2 size) in new[] { (3f, 0f, new Vector2(1, 10)), (0f, 5f, new Vector2(10, 1)) }) {
			GameObject wall = Make("Wall", null, x, y);
			wall.AddComponent<BoxCollider2D>().size = size;
		}
		Bullet shot = Fire(3, 3);
		Seconds(1.5f);
		// Leaving on the (1, 1) diagonal, the wall at x 3 flips x to (-1, 1) and the wall at y 5
		// flips y to (-1, -1); each bounce costs 1 of 3 health.
		Assert.Equal(1, shot.health.health);
		Assert.True(new Vector2(-1, -1).normalized == shot.bulletDirection);
	}
}
