using UnityEngine;

/// <summary>
/// The Menu Pause action opens the pause menu and pressing it again closes it.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	/// <summary>Set by TimeScaler.Pause (holdDialogue).</summary>
	public static bool isPaused;
	public UI_Menu pauseMenu;
	Controls controls;

	void Awake() => controls = new Controls();

	void OnEnable() => controls.Enable();

	void OnDisable() => controls.Disable();

	void Update() {
		if (controls.Menu.Pause.triggered) SetPaused(!isPaused);
	}

	/// <summary>Pauses time, controls and dialogue and shows the menu, or undoes it all.</summary>
	public void SetPaused(bool paused) {
		TimeScaler.Instance.Pause(paused, true, true);
		pauseMenu.ActivateMenu(paused);
	}
}
