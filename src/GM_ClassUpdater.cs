using System;
using UnityEngine;

/// <summary>
/// Ticks plain classes: raises updater from Update and lateUpdater from LateUpdate.
/// </summary>
public class GM_ClassUpdater : MonoBehaviour {
	public static event Action updater, lateUpdater;

	private void Update() {
		updater?.Invoke();
	}

	private void LateUpdate() {
		lateUpdater?.Invoke();
	}
}
