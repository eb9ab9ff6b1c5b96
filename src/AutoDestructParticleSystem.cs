using UnityEngine;

/// <summary>
/// Destroys its object once its ParticleSystem is over, or at once when it has none.
/// </summary>
public class AutoDestructParticleSystem : MonoBehaviour
{
	ParticleSystem particles;

	protected virtual void Start() {
		particles = GetComponent<ParticleSystem>();
	}

	void Update() {
		if (!particles || !particles.IsAlive()) Destroy(gameObject);
	}
}
