using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of clips for one sound; each play picks one at random.
/// </summary>
[CreateAssetMenu(fileName = "AudioClipGroup", menuName = "Audio/Audio Clip Group")]
public class AudioClipGroup : ScriptableObject
{
	public List<AudioClip> clips = new List<AudioClip>();

	/// <summary>A random clip, or null when there is none.</summary>
	public AudioClip Pick() => clips.Count == 0 ? null : clips[Random.Range(0, clips.Count)];
}
