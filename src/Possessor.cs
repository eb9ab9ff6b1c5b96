using FenriVex.Teams;
using UnityEngine;

/// <summary>
/// Moves player control from the body under control into another body.
/// </summary>
public class Possessor : MonoBehaviour {
	public TeamPlayer teamPlayer { get; private set; }

	void Awake() {
		teamPlayer = GetComponent<TeamPlayer>();
	}

	public void RequestPossession(PossessBody body) {
		PossessBody current = PossessTracker.currentTarget.GetComponent<PossessBody>();
		current.controller.SetPController(false);
		body.Possess(this, current.node);
	}
}
