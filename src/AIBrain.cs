using UnityEngine;

/// <summary>
/// AI controls driven by the AIStateBehaviours of its Animator.
/// </summary>
public class AIBrain : AIPControllerHolder {
	void Awake() {
		foreach (AIStateBehaviour state in GetComponent<Animator>().GetBehaviours<AIStateBehaviour>()) {
			state.aiBrain = this;
		}
	}
}
