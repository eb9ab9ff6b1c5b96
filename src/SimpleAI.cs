using UnityEngine;

/// <summary>
/// Steers its controls toward a target every frame.
/// </summary>
public class SimpleAI : AIPControllerHolder {
	public Transform softTarget;

	void Update() {
		if (!softTarget) { return; }
		Vector2 toTarget = ((Vector2)(softTarget.position - transform.position)).normalized;
		controller.Aim = toTarget;
		controller.Movement = toTarget;
	}
}
