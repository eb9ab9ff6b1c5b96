using UnityEngine;

/// <summary>
/// Owns the AI controls a DuoController uses when the player is not controlling it.
/// </summary>
public class AIPControllerHolder : MonoBehaviour {
	// An initializer, so the controller exists before any Awake reads it.
	public AIPController controller = new AIPController();

	// The controller ticks from a static event, so it is released with its holder.
	private void OnDestroy() {
		GM_ClassUpdater.lateUpdater -= controller.Tick;
	}
}
