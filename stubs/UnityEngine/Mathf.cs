// Stand-in for the Unity engine: Mathf (float maths) and Random (seedable).
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = (float)Math.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;

		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0, 1);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
		public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0, length);
		public static float DeltaAngle(float current, float target) {
			float d = Repeat(target - current, 360);
			return d > 180 ? d - 360 : d;
		}
		public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
	}

	public static class Random {
		static System.Random rng = new System.Random();

		public static void InitState(int seed) => rng = new System.Random(seed);
		/// <summary>
		/// This stub draws from 0 up to but not including 1. Unity's Random.value can also return
		/// 1.
		/// </summary>
		public static float value => (float)rng.NextDouble();
		/// <summary>
		/// Since value never reaches 1, this float Range never returns max. Unity's float Range
		/// includes both ends.
		/// </summary>
		public static float Range(float min, float max) => min + (max - min) * value;
		/// <summary>max is exclusive; returns min when max is not above it.</summary>
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		public static Vector2 insideUnitCircle { get {
				float r = Mathf.Sqrt(value), a = value * 2 * Mathf.PI;
				return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
			}
		}
	}
}
