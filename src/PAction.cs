using System;
using UnityEngine;

namespace FenriVex.Libraries {
	/// <summary>
	/// A button: Enter when a press starts, During on every tick it is held (the first included),
	/// Exit on release. A press that no tick renews is released at the next late update.
	/// </summary>
	public class PAction {
		public event Action Enter, During, Exit;
		public bool isPressed { get; private set; }
		private int pressFrame;

		/// <summary>
		/// One press, e.g. from AI code; it lasts until the late update of a frame without a press.
		/// </summary>
		public void AddPress() {
			AddPress(true);
		}

		/// <summary>
		/// Called once a tick with the button state.
		/// </summary>
		public virtual void AddPress(bool pressed) {
			if (!pressed) {
				if (isPressed) { Release(); }
				return;
			}
			pressFrame = Time.frameCount;
			if (!isPressed) {
				Hold(true);
				Enter?.Invoke();
			}
			During?.Invoke();
		}

		/// <summary>
		/// Drops the press without raising Exit.
		/// </summary>
		public void ResetPress() {
			Hold(false);
		}

		/// <summary>
		/// Moves old's subscribers onto this action and, with carryOverActions, its press state.
		/// </summary>
		public void PassActions(PAction old, bool carryOverActions) {
			Enter += old.Enter;
			During += old.During;
			Exit += old.Exit;
			old.Enter = old.During = old.Exit = null;
			if (carryOverActions) {
				Hold(old.isPressed);
				pressFrame = old.pressFrame;
				old.ResetPress();
			}
		}

		private void Release() {
			Hold(false);
			Exit?.Invoke();
		}

		// Only a held action listens to the late update, so idle actions are not kept alive by it.
		private void Hold(bool pressed) {
			if (pressed == isPressed) { return; }
			isPressed = pressed;
			if (pressed) { GM_ClassUpdater.lateUpdater += LateTick; }
			else { GM_ClassUpdater.lateUpdater -= LateTick; }
		}

		private void LateTick() {
			if (pressFrame != Time.frameCount) { Release(); }
		}
	}
}
