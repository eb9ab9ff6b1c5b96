using System;
using UnityEngine;

/// <summary>
/// The saved screen resolution, kept as two ints under key + "Width" and key + "Height";
/// Initialize reads and applies it, keeping the current fullscreen mode.
/// </summary>
[Serializable]
public class ResolutionPreferences
{
	public string key = "Resolution";
	public int defaultWidth = 1920;
	public int defaultHeight = 1080;

	public void Initialize() {
		Screen.SetResolution(PlayerPrefs.GetInt(key + "Width", defaultWidth), PlayerPrefs.GetInt(key + "Height", defaultHeight), Screen.fullScreen);
	}
}
