using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the object it sits on (the camera, or an offset object the camera follows), in unscaled
/// time so a shake also ends while time is paused.
/// </summary>
public class CameraShake : SingletonBehaviour<CameraShake>
{
	/// <summary>World units of offset per unit of strength.</summary>
	public float unitsPerStrength = 0.05f;
	Vector3 origin;
	bool shaking;

	/// <summary>A new shake replaces a running one; the strength fades to zero over the duration.</summary>
	public void Shake(float duration, float strength) {
		StopAllCoroutines();
		if (!shaking) origin = transform.localPosition;
		StartCoroutine(Shaking(duration, strength * unitsPerStrength));
	}

	IEnumerator Shaking(float duration, float amount) {
		shaking = true;
		for (float t = 0; t < duration; t += Time.unscaledDeltaTime) {
			transform.localPosition = origin + (Vector3)(Random.insideUnitCircle * amount * (1 - t / duration));
			yield return null;
		}
		transform.localPosition = origin;
		shaking = false;
	}
}
