using System.Collections;
using UnityEngine;

/// <summary>
/// Covers and reveals the screen by animating the Transition effect's cutoff in unscaled time:
/// 1 covers the screen, 0 shows it.
/// </summary>
public class TransitionController : SingletonBehaviour<TransitionController>
{
	public Transition transition;
	/// <summary>Real seconds a full cover or reveal takes.</summary>
	public float duration = 1f;
	public bool isRunning { get; private set; }

	/// <summary>reveal animates the cutoff to 0, otherwise to 1; instant sets it at once.</summary>
	public void AnimateTransition(bool reveal, bool instant) {
		StopAllCoroutines();
		float to = reveal ? 0 : 1;
		isRunning = !instant;
		if (instant) transition.cutoff.value = to;
		else StartCoroutine(Animate(to));
	}

	IEnumerator Animate(float to) {
		float from = transition.cutoff.value;
		for (float t = 0; t < duration; t += Time.unscaledDeltaTime) {
			transition.cutoff.value = Mathf.Lerp(from, to, t / duration);
			yield return null;
		}
		transition.cutoff.value = to;
		isRunning = false;
	}
}
