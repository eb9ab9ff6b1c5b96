global using Mono.Util;
using UnityEngine;

namespace Mono.Util {
	/// <summary>
	/// Small math helpers: angles, axis clamping and easing curves.
	/// </summary>
	public static class UMath {
		/// <summary>
		/// Unit vector of an angle in degrees, 0 pointing right, counter-clockwise.
		/// </summary>
		public static Vector2 DegreeToVector2(float degrees) {
			float rad = degrees * Mathf.Deg2Rad;
			return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
		}

		/// <summary>
		/// Clamps each axis to -1..1.
		/// </summary>
		public static Vector2 ClampAxis(this Vector2 v) {
			return new Vector2(Mathf.Clamp(v.x, -1f, 1f), Mathf.Clamp(v.y, -1f, 1f));
		}

		public static float SqrDistance(Vector2 a, Vector2 b) {
			return (a - b).sqrMagnitude;
		}

		/// <summary>
		/// Eases in from min to max as t goes from 0 to 1.
		/// </summary>
		public static float SmoothStart(float t, float power, float min, float max) {
			return Mathf.Lerp(min, max, Mathf.Pow(Mathf.Clamp01(t), power));
		}

		/// <summary>
		/// Eases out from min to max as t goes from 0 to 1.
		/// </summary>
		public static float SmoothStop(float t, float power, float min, float max) {
			return Mathf.Lerp(min, max, t.SmoothStop(power));
		}

		/// <summary>
		/// Eases out from 0 to 1 as t goes from 0 to 1.
		/// </summary>
		public static float SmoothStop(this float t, float power) {
			return 1f - Mathf.Pow(1f - Mathf.Clamp01(t), power);
		}
	}
}
