using UnityEngine;

/// <summary>
/// An actionable behaviour that points somewhere.
/// </summary>
public abstract class DirectionalBehaviour : ActionableBehaviour {
	public abstract Vector2 direction { get; }
}
