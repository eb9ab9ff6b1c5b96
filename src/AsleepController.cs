/*
 * A PController that starts with zero movement and aim and four AsleepPAction buttons;
 * DuoController uses it for a missing player or AI side and while controls are held.
 */
using UnityEngine;
using FenriVex.Libraries;

public class AsleepController : PController {
	public override Vector2 Movement {
		get; set;
	}
	public override Vector2 Aim {
		get; set;
	}

	public override PAction TriggerAction { get; set; }
	public override PAction SubAction { get; set; }
	public override PAction Exit { get; set; }
	public override PAction Speak { get; set; }

    public AsleepController() {
        Movement = Vector2.zero;
        Aim = Vector2.zero;
		TriggerAction = new AsleepPAction();
		SubAction = new AsleepPAction();
		Exit = new AsleepPAction();
		Speak = new AsleepPAction();
    }
}
