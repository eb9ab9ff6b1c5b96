/*
 * Shows a smoothed frame time and FPS. Visibility is stored in PlayerPrefs and toggled by the
 * ShowFPS menu action, and setting show also activates or hides the frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Add this to an empty gameobject.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

	private Controls controls;
	string key = "FPS_Counter";
	bool show { get { return PlayerPrefs.GetInt(key, 0).ToBool(); } set { PlayerPrefs.SetInt(key, value.ToInt()); frame.SetActive(value); } }

	public GameObject frame;
	public TextMeshProUGUI display;

	void Awake()
	{
		controls = new Controls();
	}
	void OnEnable()
	{
		Initialize();
		controls.Enable();
		controls.Menu.ShowFPS.started += ToggleDisplay;
	}
	void OnDisable()
	{
		controls.Disable();
		controls.Menu.ShowFPS.started -= ToggleDisplay;
	}
	void ToggleDisplay(InputAction.CallbackContext obj)
	{
		ToggleDisplay();
	}
	public void ToggleDisplay()
	{
		show = !show;
	}
	public void SetDisplay(bool active)
	{
		show = active;
	}
	void Initialize()
	{
		// Assigning show to itself reapplies the stored preference to the frame.
		show = show;
	}

	void Update()
	{
		// Exponential moving average: each frame moves 10% toward the latest frame time, so 0.020
		// followed by a 0.016 frame gives 0.0196.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

		if (!show)
			return;

		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		display.text = text;
	}
}
