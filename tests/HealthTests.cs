/*
 * Exercises Health and the things that hurt it: typed and typeless damage, clamping and a single
 * death, invincibility and hitstun timers, healing caps, collision and explosion damagers, and
 * hitbox invulnerability. Life and Blast build the bodies and the explosion prefab. Frames and
 * Seconds step the scene between asserts. Most tests run one frame before the first Damage call so
 * components have started. CameraShake is judged only by its localPosition moving off zero.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class HealthTests : CombatTest {
	/// <summary>
	/// Returns the Health of an unparented body with the given health at (x, 0), passing null where
	/// other tests pass a room folder and villains.
	/// </summary>
	static Health Life(int health, float x = 0) => Body("Body", null, null, health, x, 0).GetComponent<Health>();

	/// <summary>
	/// Makes a trigger square of side size with an Explosion on it. Its 0.1 s particle duration is
	/// shorter than the 0.2 s wait after which the click test expects no Explosion left.
	/// </summary>
	static GameObject Blast(float size) {
		GameObject blast = Make("Blast");
		blast.AddComponent<ParticleSystem>().duration = 0.1f;
		BoxCollider2D area = blast.AddComponent<BoxCollider2D>();
		area.isTrigger = true;
		area.size = new Vector2(size, size);
		blast.AddComponent<Explosion>();
		return Engine.MakePrefab(blast);
	}

	[Fact]
	public void ClickedExplosionKillsTheEnemyUnderTheCursorAndShakesTheCamera() {
		World();
		Player(-5);
		CameraShake shake = Make("Shake").AddComponent<CameraShake>();
		manager.AddComponent<ExplosionOnClick>().explosionPrefab = Blast(2);
		Health enemy = Enemy(3, 2, 3);
		Frames(1);
		// Points the cursor at the enemy's spot so the explosion spawned by the click lands on it.
		Aim(3, 2);
		Mouse.current.leftButton.Press();
		Frames(2);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.True(shake.transform.localPosition != Vector3.zero);
		Seconds(0.2f);
		Assert.Null(Object.FindObjectOfType<Explosion>());
		Assert.True(shake.transform.localPosition == Vector3.zero);
	}

	[Fact]
	public void DamageTypesPassTheMaskAndTypelessDamageItsGate() {
		Health body = Life(5);
		// Only explosion damage is accepted. Projectile alone does nothing, projectile|explosion
		// overlaps the mask and counts, and typeless damage passes while allowTypelessDamage is
		// set, so 5 drops to 3.
		body.vulnerableDamageTypes = DamageTypes.explosion;
		Frames(1);
		body.Damage(1, DamageTypes.projectile);
		Assert.Equal(5, body.health);
		body.Damage(1, DamageTypes.projectile | DamageTypes.explosion);
		body.Damage(1);
		Assert.Equal(3, body.health);
		body.allowTypelessDamage = false;
		body.Damage(1);
		Assert.Equal(3, body.health);
	}

	[Fact]
	public void DamageClampsAtZeroDiesOnceAndRaisesNothingWhenHealthIsUnchanged() {
		CameraShake shake = Make("Shake").AddComponent<CameraShake>();
		Health body = Life(3);
		int damaged = 0, deaths = 0;
		body.OnDamage += (s, e) => damaged++;
		body.onDeath.AddListener(() => deaths++);
		Frames(1);
		// Zero damage leaves health unchanged, so no OnDamage and no shake. Then 5 clamps 3 to 0
		// and raises one event and one death, and the extra 1 at 0 raises neither.
		body.Damage(0);
		Assert.Equal(0, damaged);
		Assert.True(shake.transform.localPosition == Vector3.zero);
		body.Damage(5);
		body.Damage(1);
		Assert.Equal((0, 1, 1), (body.health, damaged, deaths));
		Assert.False(body.gameObject.activeSelf);
		Assert.True(shake.transform.localPosition != Vector3.zero);
	}

	[Fact]
	public void InvincibilityRespawnInvulnerabilityAndHitstunLastTheirTime() {
		Health body = Life(3);
		Frames(1);
		body.isInvincible = true;
		body.Damage(1);
		Assert.Equal(3, body.health);
		body.isInvincible = false;
		body.Die();
		body.Respawn();
		// Respawn(true) adds a spell in which the next hit is ignored. It is over after 1.1 s.
		body.Respawn(true);
		body.Damage(1);
		Assert.Equal(3, body.health);
		Seconds(1.1f);
		body.Damage(1);
		Assert.True(body.inHitstun);
		Seconds(0.2f);
		Assert.True(body.inHitstun);
		// This hit lands during hitstun, so health ends at 3 - 1 - 1 = 1, and hitstun has cleared
		// within 0.4 s of this last hit.
		body.Damage(1);
		Seconds(0.2f);
		Assert.True(body.inHitstun);
		Seconds(0.2f);
		Assert.False(body.inHitstun);
		Assert.Equal(1, body.health);
	}

	[Fact]
	public void HealStopsAtMaxUnlessOverhealingAndMaxHealReturnsToMax() {
		Health body = Life(5);
		int heals = 0;
		body.OnHeal += (s, e) => heals++;
		Frames(1);
		body.Damage(2);
		// 5 - 2 + 1 = 4, then +3 caps at 5. Heal(2) at full is dropped and raises no OnHeal.
		// Heal(2, true) overheals to 7, and MaxHeal returns to 5, for four heal events in total.
		body.Heal(1);
		Assert.Equal(4, body.health);
		body.Heal(3);
		Assert.Equal(5, body.health);
		body.Heal(2);
		body.Heal(2, true);
		Assert.Equal(7, body.health);
		body.MaxHeal();
		Assert.Equal((5, 4), (body.health, heals));
	}

	[Fact]
	public void CollisionDamagerHitsOnePerPhysicsStepHurtsItselfAndIgnoresTriggersUnlessSet() {
		Health spike = Life(3);
		CollisionDamager damager = spike.gameObject.AddComponent<CollisionDamager>();
		damager.damage = 2;
		damager.damageSelf = 5;
		Health left = Life(5, -0.6f), right = Life(5, 0.6f);
		Health trap = Life(3, 10);
		trap.GetComponent<BoxCollider2D>().isTrigger = true;
		trap.gameObject.AddComponent<CollisionDamager>();
		Health victim = Life(5, 10.5f);
		Make("Wall", null, 0, 0.6f).AddComponent<BoxCollider2D>();
		Frames(1);
		// The spike at 0 touches both bodies at ±0.6, but the sum 8 of 10 shows only one took its
		// 2 damage in the step, while the spike lost 1.
		Assert.Equal(8, left.health + right.health);
		Assert.Equal(2, spike.health);
		// The trap's collider is a trigger, so it skips the victim until onTrigger is set. The
		// victim is then moved out and back in to re-enter and take 1.
		Assert.Equal(5, victim.health);
		trap.GetComponent<CollisionDamager>().onTrigger = true;
		victim.transform.position = new Vector3(20, 0);
		Frames(1);
		victim.transform.position = new Vector3(10.5f, 0);
		Frames(1);
		Assert.Equal(4, victim.health);
	}

	[Fact]
	public void ExplosionShakesDamagesOnceOnEntryAndPushesWhileOverlapping() {
		CameraShake shake = Make("Shake").AddComponent<CameraShake>();
		Health body = Life(10, 0.5f);
		body.transform.rotation = Quaternion.Euler(0, 0, 90);
		Object.Instantiate(Blast(4), Vector3.zero, Quaternion.identity).GetComponent<Explosion>().force = 1;
		Frames(3);
		// Three frames of overlap cost 3 health once. The push builds the x velocity to 2 even
		// with the body turned 90 degrees.
		Assert.Equal(7, body.health);
		Assert.Equal(2, body.GetComponent<Rigidbody2D>().velocity.x, 3);
		Assert.True(shake.transform.localPosition != Vector3.zero);
	}

	[Fact]
	public void HitboxInvulnerabilityRestartsOnEachHit() {
		Collider2D box = Make("Hitbox").AddComponent<BoxCollider2D>();
		Hitbox hitbox = box.gameObject.AddComponent<Hitbox>();
		Frames(1);
		// The default call at 0.2 s restarts the period, so the box is still off at 0.4 s and back
		// on by 0.8 s. A period of 0 re-enables it at once.
		hitbox.InvulnerabilityPeriod(0.3f);
		Seconds(0.2f);
		hitbox.InvulnerabilityPeriod();
		Seconds(0.2f);
		Assert.False(box.enabled);
		Seconds(0.4f);
		Assert.True(box.enabled);
		hitbox.InvulnerabilityPeriod();
		hitbox.InvulnerabilityPeriod(0);
		Assert.True(box.enabled);
	}
}
