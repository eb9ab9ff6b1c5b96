// Stand-in for the Unity engine: AudioSource and AudioClip (nothing is heard; a source remembers
// what it played) and ParticleSystem (nothing is drawn; it plays for its duration).
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		/// <summary>Every clip this source played, in order.</summary>
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void Play() => played.Add(clip);
		public void PlayOneShot(AudioClip clip) => played.Add(clip);
	}

	public class ParticleSystem : Component {
		/// <summary>Seconds of scaled time one play lasts, unless it loops.</summary>
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		float startTime;

		public bool isPlaying => playing && (loop || Time.time - startTime < duration);
		public bool IsAlive() => isPlaying;
		public void Play() {
			playing = true;
			startTime = Time.time;
		}
		public void Stop() => playing = false;

		void Awake() {
			if (playOnAwake) Play();
		}
	}
}
