using UnityEngine;

/// <summary>
/// Flips its sprites (the listed ones, else those in its children) to face a direction.
/// </summary>
public class SpriteSelectiveMirrorer : MonoBehaviour {
	public SpriteRenderer[] sprites;

	/// <summary>
	/// A direction with no horizontal part keeps the current facing.
	/// </summary>
	public void ForceDirection(Vector2 direction) {
		if (direction.x == 0) { return; }
		SpriteRenderer[] targets = sprites != null && sprites.Length > 0 ? sprites : GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in targets) {
			sprite.flipX = direction.x < 0;
		}
	}
}
