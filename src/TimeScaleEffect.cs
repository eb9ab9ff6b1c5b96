using UnityEngine;

/// <summary>
/// Eases Time.timeScale back to 1 each frame from whatever slowed it, but leaves time alone while
/// TimeScaler pauses.
/// </summary>
public class TimeScaleEffect : SingletonBehaviour<TimeScaleEffect>
{
	/// <summary>Time scale regained per real second.</summary>
	public float recoverRate = 1f;

	void Update() {
		if (TimeScaler.Instance && TimeScaler.Instance.isPausing) return;
		Time.timeScale = Mathf.Clamp(Time.timeScale + recoverRate * Time.unscaledDeltaTime, 0, 1);
	}
}
