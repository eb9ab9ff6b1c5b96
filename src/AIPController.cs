using UnityEngine;
using FenriVex.Libraries;

// NOTE: The AIPController uses late update to update it's own values.

public class AIPController : PController, IUseGM_ClassUpdater {
	private Vector2 movement = Vector2.zero;
	public override Vector2 Movement {
		get {
			return movement;
		}
		set {
			movement = value;
			movementSet = true;
		}
	}
	private bool movementSet = false;

	private Vector2 aim = Vector2.zero;
	public override Vector2 Aim {
		get {
			return aim;
		}
		set {
			aim = value;
			aimSet = true;
		}
	}
	private bool aimSet = false;
	
	public override PAction TriggerAction { get; set; }
	public override PAction SubAction { get; set; }
	public override PAction Exit { get; set; }
	public override PAction Speak { get; set; }

    public AIPController() : base() {
		// Registered for the object's whole life; an AIPControllerHolder removes it when destroyed.
		GM_ClassUpdater.lateUpdater += Tick;
		TriggerAction = new PAction();
		SubAction = new PAction();
		Exit = new PAction();
		Speak = new PAction();
    }

	~AIPController() {
		GM_ClassUpdater.lateUpdater -= Tick;
	}

    public void Tick() {
		// Values that were not set since the last tick are reset to zero.
		if (!movementSet) { movement = Vector2.zero; }
		if (!aimSet) { aim = Vector2.zero; }
		// Clearing the flags here means a value set once lasts for one tick and then drops to
		// zero.
		movementSet = aimSet = false;
	}
}
