/*
 * On enable, syncs frames to each refresh if active, otherwise turns vSync off.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
    public bool isActive = true;

	private void OnEnable()
	{
		if (isActive)
			QualitySettings.vSyncCount = 1;
		else
			QualitySettings.vSyncCount = 0;
	}
}
