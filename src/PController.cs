/*
 * Abstract contract for a control source: movement and aim vectors plus four PAction buttons, read
 * by DuoController and its animator.
 */
using UnityEngine;
using FenriVex.Libraries;

public abstract class PController {
	public abstract Vector2 Movement {
		get; set;
	}

	public abstract Vector2 Aim {
		get; set;
	}

	public abstract PAction TriggerAction { get; set; }
	public abstract PAction SubAction { get; set; }
	public abstract PAction Exit { get; set; }
	public abstract PAction Speak { get; set; }
}
