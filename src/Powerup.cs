using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A pickup: an Entity that can pick up powerups collects it on touch, running onCollect, and the
/// pickup destroys itself.
/// </summary>
public class Powerup : MonoBehaviour
{
	public UnityEvent onCollect;

	void OnTriggerEnter2D(Collider2D other) {
		Entity entity = other.attachedRigidbody ? other.attachedRigidbody.GetComponent<Entity>() : null;
		if (!entity || !entity.canPickupPowerups) return;
		onCollect?.Invoke();
		Destroy(gameObject);
	}
}
