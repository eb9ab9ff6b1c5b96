using System;
using UnityEngine;

/// <summary>
/// A saved on/off video setting: Initialize reads it from PlayerPrefs and applies it.
/// </summary>
[Serializable]
public class BoolPreferences
{
	public enum Setting { fullscreen, vsync }

	public Setting setting;
	public string key;
	public bool defaultValue = true;

	public void Initialize() {
		bool value = PlayerPrefs.GetInt(key, defaultValue.ToInt()).ToBool();
		if (setting == Setting.fullscreen)
			Screen.fullScreen = value;
		else
			QualitySettings.vSyncCount = value.ToInt();
	}
}
