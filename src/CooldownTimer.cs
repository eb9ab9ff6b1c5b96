using UnityEngine;

namespace FenriVex.Libraries {
	/// <summary>
	/// Counts down scaled game time.
	/// </summary>
	public class CooldownTimer {
		private float endTime;

		public bool isCooldown => Time.time < endTime;

		public void SetCooldown(float seconds) {
			endTime = Time.time + seconds;
		}
	}
}
