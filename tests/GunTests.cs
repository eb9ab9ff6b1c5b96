/*
 * Checks guns and turrets. CombatTest arms the player with a gun, aims the mouse at world points
 * and fires single shots. The tests cover held fire on cooldown, one bullet at a time, recoil,
 * clearing bullets on reset or team change, lock-on, possessable bullets, and turrets with homing
 * rockets whose AimAndShooter repeats on cooldown and is restored by a room reset.
 */
using FenriVex.Teams;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public abstract class CombatTest : SceneTest {
	protected GameObject player;
	protected Gun gun;

	/// <summary>
	/// One frame after adding the gun lets it start up before a test fires.
	/// </summary>
	protected void Arm(Bullet bullet, float cooldown = 0.5f) {
		World();
		player = Player();
		gun = AddGun(player, bullet, cooldown);
		Frames(1);
	}

	protected static void Aim(float x, float y) {
		Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y));
		Mouse.current.position.Set(new Vector2(p.x, p.y));
	}

	protected Bullet Fire(float x = 3, float y = 0) {
		Aim(x, y);
		Mouse.current.leftButton.Press();
		Frames(1);
		Mouse.current.leftButton.Release();
		Frames(1);
		// ^1 picks the newest active bullet.
		return gun.activeBullets[^1];
	}

	/// <summary>
	/// Health defaults to 2, and the body goes in the room on the villains team.
	/// </summary>
	protected Health Enemy(float x, float y = 0, int health = 2) => Body("Enemy", roomObjects, villains, health, x, y).GetComponent<Health>();
}

public class GunTests : CombatTest {
	[Fact]
	public void HeldFireButtonFiresOnCooldownTowardTheCursor() {
		Arm(BulletPrefab(2));
		int shots = 0;
		gun.OnShoot.AddListener(() => shots++);
		Aim(3, 3);
		Mouse.current.leftButton.Press();
		Seconds(1.2f);
		// With the 0.5 s cooldown, holding for 1.2 s fires at about 0, 0.5 and 1.0 s.
		Assert.Equal((3, 3), (shots, gun.activeBullets.Count));
		// Aiming at (3, 3) from the origin gives the diagonal (1, 1) normalized.
		Assert.All(gun.activeBullets, b => Assert.True(new Vector2(1, 1).normalized == b.bulletDirection));
	}

	[Fact]
	public void OneBulletAtATimeWaitsForItsBulletAndRecoilPushesTheShooterBack() {
		Bullet bullet = BulletPrefab(1);
		bullet.lifespan = 0.5f;
		Arm(bullet, 0.1f);
		gun.possessed_oneBulletAtATime = true;
		gun.recoilAmount = 2;
		int shots = 0;
		gun.OnShoot.AddListener(() => shots++);
		Aim(0, 3);
		Mouse.current.leftButton.Press();
		Frames(1);
		// Recoil 2 pushes opposite the upward aim, giving velocity (0, -2).
		Assert.Equal(new Vector2(0, -2), player.GetComponent<Rigidbody2D>().velocity);
		Seconds(0.4f);
		Assert.Equal(1, shots);
		Seconds(0.2f);
		// The 0.1 s cooldown is not what holds the next shot back: it waits for the 0.5 s bullet
		// to expire, so the second shot comes between 0.4 and 0.6 s.
		Assert.Equal(2, shots);
	}

	[Fact]
	public void BulletsAreDestroyedOnRoomResetAndOnTeamChange() {
		Arm(BulletPrefab(1), 0.1f);
		gun.destroyBulletOnTeamChange = true;
		Fire();
		RoomProperties.Instance.RoomReset(room);
		// RoomReset clears the list straight away, before any frame is stepped.
		Assert.Empty(gun.activeBullets);
		Seconds(0.2f);
		Bullet shot = Fire();
		player.GetComponent<TeamPlayer>().currentTeam = villains;
		Frames(1);
		Assert.Empty(gun.activeBullets);
		// A team change destroys the bullet object itself as well as clearing the list.
		Assert.False(shot);
	}

	[Fact]
	public void PossessedShooterLocksOnToAnEnemyAheadUnlessABodyBlocks() {
		Arm(BulletPrefab(1), 0.1f);
		player.layer = 9;
		// Layers 8 and 9 are made to ignore each other, which keeps the player's own body out of
		// the lock-on check.
		Physics2D.IgnoreLayerCollision(8, 9);
		Enemy(4, 2);
		// Aiming at (3, 0) with an enemy at (4, 2) turns the shot toward the enemy.
		Assert.True(new Vector2(4, 2).normalized == Fire().bulletDirection);
		Make("Wall", null, 2).AddComponent<BoxCollider2D>().gameObject.AddComponent<Rigidbody2D>();
		Seconds(0.2f);
		// A wall at x 2 with a collider and a rigidbody blocks the lock-on, so the shot goes
		// straight along the aim.
		Assert.True(Vector2.right == Fire().bulletDirection);
	}

	[Fact]
	public void FiredBulletTakesControlAndBoostTurnsSpeedsAndHandsItBack() {
		Arm(BulletPrefab(10, possessable: true));
		Bullet shot = Fire();
		DuoController bulletControls = shot.GetComponent<DuoController>();
		// Firing a possessable bullet gives it the player's control.
		Assert.Equal(shot.transform, PossessTracker.currentTarget);
		Assert.True(bulletControls.isPlayer);
		Keyboard.current.wKey.Press();
		Keyboard.current.spaceKey.Press();
		Frames(1);
		Assert.True(new Vector2(0, 1) == shot.bulletDirection);
		Assert.True(shot.speed > 10);
		// In one frame W with boost turns the bullet up and raises it above its speed of 10, and
		// control goes back to the player's body.
		Assert.Equal(player.transform, PossessTracker.currentTarget);
		Assert.False(bulletControls.isPlayer);
		Assert.True(player.GetComponent<DuoController>().isPlayer);
	}

	AimAndShooter Turret(Bullet bullet, out Gun turretGun) {
		// The turret has 3 health, stands at (4, 0) with angle 180, and fires on a 0.5 s cooldown.
		GameObject turret = Body("Turret", roomObjects, villains, 3, 4, 0);
		AimAndShooter shooter = turret.AddComponent<AimAndShooter>();
		shooter.angle = 180;
		shooter.coolDown = 0.5f;
		turret.AddComponent<DuoController>();
		turret.AddComponent<Targeter>();
		turretGun = AddGun(turret, bullet);
		return shooter;
	}

	static Bullet Rocket() {
		Bullet rocket = BulletPrefab(5);
		rocket.gameObject.AddComponent<SimpleAI>();
		rocket.gameObject.AddComponent<DuoController>();
		RocketDirector director = rocket.gameObject.AddComponent<RocketDirector>();
		// A turn speed of 0.1 is expected to close a tenth of the heading gap each frame, and the
		// sub action is what triggers the boost.
		director.turnSpeed = 0.1f;
		director.actionButtonMapped = ScriptableObject.CreateInstance<PC_BM_SubAction>();
		return rocket;
	}

	[Fact]
	public void TurretFiresAHomingRocketThatCurvesIntoThePlayer() {
		World();
		Health hero = Player(-3, 3).GetComponent<Health>();
		AimAndShooter shooter = Turret(Rocket(), out Gun turretGun);
		shooter.onRepeat = shooter.prewarm = true;
		shooter.coolDown = 3;
		Seconds(0.5f);
		Bullet rocket = turretGun.activeBullets[0];
		// The sub action on the rocket's AI raises its speed from 5 to 15, and within 2 s it hits
		// the player, leaving 5 health.
		rocket.GetComponent<SimpleAI>().controller.SubAction.AddPress();
		Frames(1);
		Assert.Equal(15, rocket.speed);
		Seconds(2);
		Assert.Equal(5, hero.health);
	}

	[Fact]
	public void TurretRepeatsOnCooldownOnlyWithATargetInRange() {
		World();
		GameObject hero = Player(-9, 0);
		AimAndShooter shooter = Turret(BulletPrefab(1), out Gun turretGun);
		shooter.onRepeat = true;
		shooter.repeatOnlyWithinProximity = shooter.GetComponent<Targeter>();
		shooter.repeatOnlyWithinProximity.range = 5;
		int shots = 0;
		turretGun.OnShoot.AddListener(() => shots++);
		Seconds(1);
		// The player at x -9 is 13 units from the turret at x 4, out of range 5, so nothing fires.
		Assert.Equal(0, shots);
		hero.transform.position = new Vector3(0, 3);
		Seconds(1.2f);
		// At (0, 3) the player is exactly 5 units away. With the 0.5 s cooldown, 1.2 s gives three
		// shots.
		Assert.Equal(3, shots);
	}

	[Fact]
	public void RoomResetRestoresTheTurretHeadingUnlessTheRoomIsComplete() {
		World();
		Player();
		AimAndShooter shooter = Turret(BulletPrefab(), out _);
		Frames(1);
		shooter.angle = 90;
		RoomProperties.Instance.RoomReset(room);
		// A reset restores the turret's starting angle of 180, compared to 3 decimal places.
		Assert.Equal(180, shooter.angle, 3);
		shooter.angle = 90;
		room.roomComplete = true;
		RoomProperties.Instance.RoomReset(room);
		// In a completed room the reset leaves the changed angle alone.
		Assert.Equal(90, shooter.angle);
	}

	[Fact]
	public void PrewarmedTurretKeepsFiringAfterAResetMidCooldown() {
		World();
		Player(-3, 0);
		AimAndShooter shooter = Turret(BulletPrefab(1), out Gun turretGun);
		shooter.onRepeat = shooter.prewarm = true;
		int shots = 0;
		turretGun.OnShoot.AddListener(() => shots++);
		Seconds(0.44f);
		RoomProperties.Instance.RoomReset(room);
		shots = 0;
		Seconds(1.2f);
		// Resetting at 0.44 s, part way through a cooldown, does not stop the repeat: 1.2 s later
		// two shots have fired.
		Assert.Equal(2, shots);
	}

	[Fact]
	public void RocketSteersOneStepAFrameHoweverManyPartsReadIt() {
		World();
		Player(4, 5);
		Bullet prefab = Rocket();
		prefab.speed = 0;
		// The sprite rotator also reads the director each frame. The test expects this not to add
		// extra steering.
		prefab.bulletSprite.gameObject.AddComponent<RotateSpriteToDirectionalBehaviour>().directionalBehaviour = prefab.GetComponent<RocketDirector>();
		AimAndShooter shooter = Turret(prefab, out Gun turretGun);
		shooter.onRepeat = shooter.prewarm = true;
		Seconds(0.2f);
		Bullet rocket = turretGun.activeBullets[0];
		float gap = rocket.bulletDirection.ToDeg() - 90;
		Frames(1);
		// One frame closes the gap to 90 degrees by a tenth, so 90 % of it remains.
		Assert.Equal(gap * 0.9f, rocket.bulletDirection.ToDeg() - 90, 3);
	}
}
