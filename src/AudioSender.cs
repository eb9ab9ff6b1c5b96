using System;
using UnityEngine;

/// <summary>
/// Sends sounds to every listener of SendSound (SFXReceiver plays them).
/// </summary>
public class AudioSender : MonoBehaviour
{
	public static Action<AudioClip> SendSound;

	public void PlaySound(AudioClip clip) => SendSound?.Invoke(clip);
}
