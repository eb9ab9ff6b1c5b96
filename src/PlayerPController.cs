/*
 * Reads player input from a Controls instance. Movement and aim are polled on each get; Tick,
 * subscribed to GM_ClassUpdater.updater, records each frame whether each button reads above 0.9
 * into its PAction. The setters are empty, so assigned values are ignored.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using FenriVex.Libraries;

public class PlayerPController : PController, IUseGM_ClassUpdater {
	private PAction src_TriggerAction;
	public override PAction TriggerAction {
		get {
			return src_TriggerAction;
		}
		set {}
	}

	private PAction src_SubAction;
	public override PAction SubAction {
		get {
			return src_SubAction;
		}
		set {}
	}

	private PAction src_Exit;
	public override PAction Exit {
		get {
			return src_Exit;
		}
		set {}
	}

	private PAction src_Speak;
	public override PAction Speak {
		get {
			return src_Speak;
		}
		set {}
	}

	protected Controls controls;
	public override Vector2 Movement {
		get {
			return controls.Gameplay.Movement.ReadValue<Vector2>();
		}
		set {}
	}
	public override Vector2 Aim {
		get {
			return GetAimControls();
		}
		set {}
	}
	/// <summary>
	/// Compared with a squared distance, so 2 means about 1.41 world units.
	/// </summary>
	private float mouseThreshold = 2f;

	public PlayerPController() {
		controls = new Controls();
		src_TriggerAction = new PAction();
		src_SubAction = new PAction();
		src_Exit = new PAction();
		src_Speak = new PAction();

		GM_ClassUpdater.updater += Tick;
    }

	private Vector2 GetAimControls() {
		if (ControlSchemeReader.isController) {
			return controls.Gameplay.Aim.ReadValue<Vector2>();
		} else {
			return GetMouse();
		}
	}
	private Vector2 GetMouse() {
		// Mouse aim applies only while the activation control reads exactly 1.
		if (controls.Gameplay.MouseAimActivate.ReadValue<float>()!=1f) { return Vector2.zero; }

		Vector2 pivot = PossessTracker.currentTarget.position;
		Vector2 mousePos = controls.Gameplay.AimMouse.ReadValue<Vector2>();
		// Holds the mouse's world position; the offset from the pivot is taken at the return.
		Vector2 offsetFromPivot = Camera.main.ScreenToWorldPoint(mousePos);
		// A cursor this close to the possessed target gives zero aim.
		if (UMath.SqrDistance(offsetFromPivot, pivot) < mouseThreshold) {
			return Vector2.zero;
		}
		
		// A cursor on or beyond the outermost pixel rows or columns also gives zero aim.
		if (mousePos.x <= 0 || mousePos.y <= 0 || mousePos.x >= Screen.width-1 || mousePos.y >= Screen.height-1) {
			return Vector2.zero;
		}
		
		// Example: pivot (0, 0) and mouse at world (3, 4) give squared distance 25, past the
		// threshold, and return (0.6, 0.8).
		return (offsetFromPivot - pivot).normalized;
	}

	public void Tick() {
		// Above 0.9 counts as pressed, so analog inputs register only near full travel.
		src_TriggerAction.AddPress(controls.Gameplay.TriggerAction.ReadValue<float>() > 0.9f);
		src_SubAction.AddPress(controls.Gameplay.SubAction.ReadValue<float>() > 0.9f);
		src_Exit.AddPress(controls.Gameplay.Exit.ReadValue<float>() > 0.9f);
		src_Speak.AddPress(controls.Gameplay.Speak.ReadValue<float>() > 0.9f);
    }

	public virtual void EnableControls() {
		controls.Enable();
	}

	public virtual void DisableControls() {
		controls.Disable();
	}
}
