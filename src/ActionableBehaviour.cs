using UnityEngine;

/// <summary>
/// A behaviour others can listen to: switches, doors, rooms and the like.
/// </summary>
public abstract class ActionableBehaviour : MonoBehaviour {
	public abstract bool isActive { get; }
}
