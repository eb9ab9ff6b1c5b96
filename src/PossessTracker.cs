using UnityEngine;

/// <summary>
/// Tracks the transform under player control; the root possessor's body is controlled at start.
/// </summary>
public class PossessTracker : SingletonBehaviour<PossessTracker> {
	public static Transform currentTarget;
	public Possessor rootPossessor;

	private void Awake() {
		base.Awake();
		currentTarget = rootPossessor.transform;
	}
}
