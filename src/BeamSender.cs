using UnityEngine;

/// <summary>
/// Gives the player's aim direction.
/// </summary>
public class BeamSender : MonoBehaviour {
	private DuoController controller;

	public Vector2 Direction => controller.controls.Aim;

	void Awake() {
		controller = GetComponent<DuoController>();
	}
}
