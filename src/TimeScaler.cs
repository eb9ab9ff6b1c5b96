using UnityEngine;

/// <summary>
/// Pauses the game: stops time and holds, on request, the characters' controls and dialogue.
/// </summary>
public class TimeScaler : SingletonBehaviour<TimeScaler>
{
	public bool isPausing { get; private set; }
	float savedTimeScale = 1;

	/// <summary>
	/// pause sets Time.timeScale to 0, remembering the scale it had; Pause(false, ...) restores it.
	/// Each call sets what the pause holds: holdControls freezes every DuoController
	/// (DuoController.universalPause), holdDialogue sets PauseMenu.isPaused, which dialogue waits on.
	/// </summary>
	public void Pause(bool pause, bool holdControls, bool holdDialogue) {
		if (pause != isPausing) {
			if (pause) savedTimeScale = Time.timeScale;
			Time.timeScale = pause ? 0 : savedTimeScale;
			isPausing = pause;
		}
		DuoController.universalPause = pause && holdControls;
		PauseMenu.isPaused = pause && holdDialogue;
	}
}
