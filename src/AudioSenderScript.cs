using System;
using FenriVex.Libraries;
using UnityEngine;

/// <summary>
/// Sends sounds through AudioSender.SendSound from plain code, at once or after a delay.
/// </summary>
public class AudioSenderScript
{
	/// <summary>Sends one clip picked from the group; a null group sends nothing.</summary>
	public void PlaySound(AudioClipGroup group, float delaySeconds = 0) {
		if (group) PlaySound(group.Pick(), delaySeconds);
	}

	/// <summary>
	/// A null clip sends nothing. A delay is counted down in scaled time on GM_ClassUpdater.updater.
	/// </summary>
	public void PlaySound(AudioClip clip, float delaySeconds = 0) {
		if (!clip) return;
		if (delaySeconds <= 0) {
			AudioSender.SendSound?.Invoke(clip);
			return;
		}
		Action countdown = null;
		countdown = () => {
			delaySeconds -= Time.deltaTime;
			if (delaySeconds > 0) return;
			GM_ClassUpdater.updater -= countdown;
			AudioSender.SendSound?.Invoke(clip);
		};
		GM_ClassUpdater.updater += countdown;
	}
}
