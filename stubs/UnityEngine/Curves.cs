// Stand-in for the Unity engine: AnimationCurve (Hermite keys), Gradient (blended keys).
using System;

namespace UnityEngine {
	public struct Keyframe {
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) {
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve {
		/// <summary>
		/// keys is the live array in this stub. Unity's keys property returns a copy, so editing an
		/// element there changes nothing until keys is assigned back.
		/// </summary>
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			float s = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, s, s), new Keyframe(timeEnd, valueEnd, s, s));
		}

		/// <summary>Cubic Hermite between the keys around time; held flat outside the first and last key.</summary>
		public float Evaluate(float time) {
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++) {
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
					+ (3 * s2 - 2 * s3) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}

	public struct GradientColorKey {
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey {
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient {
		GradientColorKey[] colors = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		GradientAlphaKey[] alphas = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

		/// <summary>
		/// Only color keys can be set in this stub. There is no alphaKeys setter, so alpha stays 1
		/// everywhere.
		/// </summary>
		public GradientColorKey[] colorKeys { get => colors; set { colors = (GradientColorKey[])value.Clone(); Array.Sort(colors, (p, q) => p.time.CompareTo(q.time)); } }

		/// <summary>Finds the keys around t (sorted times) and how far t lies between them.</summary>
		static float Span(int n, Func<int, float> time, float t, out int i) {
			for (i = 1; i < n && time(i) < t; i++) { }
			if (i >= n) { i = n - 1; return 1; }
			float t0 = time(i - 1), t1 = time(i);
			return t1 > t0 ? Mathf.Clamp01((t - t0) / (t1 - t0)) : 1;
		}

		public Color Evaluate(float time) {
			Color c;
			if (colors.Length == 1) c = colors[0].color;
			else {
				float f = Span(colors.Length, k => colors[k].time, time, out int i);
				c = Color.Lerp(colors[i - 1].color, colors[i].color, f);
			}
			if (alphas.Length == 1) c.a = alphas[0].alpha;
			else {
				float f = Span(alphas.Length, k => alphas[k].time, time, out int i);
				c.a = Mathf.Lerp(alphas[i - 1].alpha, alphas[i].alpha, f);
			}
			return c;
		}
	}
}
