/*
 * Particle effect that shakes the camera on start, damages each Health on a rigidbody whose
 * collider enters the trigger, and pushes overlapping rigidbodies outward.
 */
using UnityEngine;

public class Explosion : AutoDestructParticleSystem
{
	public float force = 5;
	public int damage = 3;
	public DamageTypes damageTypes = DamageTypes.explosion;

	protected override void Start()
	{
		base.Start();
		SingletonBehaviour<CameraShake>.Instance?.Shake(0.1f, force);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (!collision.attachedRigidbody) return;

		Health health;
		if (health = collision.attachedRigidbody.GetComponent<Health>())
		{
			health.Damage(damage, damageTypes);
		}
	}
	private void OnTriggerStay2D(Collider2D collision)
	{
		if (!collision.attachedRigidbody) return;

		ApplyForce(collision.attachedRigidbody);
	}

	void ApplyForce(Rigidbody2D rb)
	{
		Vector2 dir = Extensible.DirectionTowards(transform.position, rb.position);
		// The impulse is applied on every physics step the body stays inside, so the push grows
		// with the time it overlaps.
		rb.AddForce(dir * force, ForceMode2D.Impulse);
	}
}
