namespace FenriVex.Libraries {
	/// <summary>
	/// A PAction that ignores presses but keeps and passes its subscribers.
	/// </summary>
	public class AsleepPAction : PAction {
		public override void AddPress(bool pressed) { }
	}
}
