using System.Collections.Generic;

/// <summary>
/// Listens to a set of actionable behaviours: active while all of them are, never when empty.
/// </summary>
[System.Serializable]
public class ActionableListener {
	public List<ActionableBehaviour> actionables = new List<ActionableBehaviour>();

	public bool ListenUpdate() {
		return actionables.Count > 0 && actionables.TrueForAll(a => a.isActive);
	}
}
