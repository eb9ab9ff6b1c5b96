using UnityEngine;
using FenriVex.Libraries;

// NOTE: The PController Reader is read only and HAS NO UPDATE
// It is designed only to read PController values

public class PControllerReader : PController {
	/// <summary>
	/// Getters pass straight to parent, so reading any value with parent null throws.
	/// </summary>
	public PController parent { get; set; }
	public override Vector2 Movement {
		get {
			return parent.Movement;
		}
		// Writes are ignored; the reader only mirrors parent.
		set {
			// not setting
		}
	}

	public override Vector2 Aim {
		get {
			return parent.Aim;
		}
		set {
			// not setting
		}
	}

	public override PAction TriggerAction {
		get {
			return parent.TriggerAction;
		}
		set {}
	}

	public override PAction SubAction {
		get {
			return parent.SubAction;
		}
		set {}
	}

	public override PAction Exit {
		get {
			return parent.Exit;
		}
		set {}
	}

	public override PAction Speak {
		get {
			return parent.Speak;
		}
		set {}
	}

    /// <summary>
    /// Follows parent links up through nested readers and stops at the first non-reader or at a
    /// reader with no parent, which is then returned.
    /// </summary>
    public PController GetRoot() {
		PController controller = this; // this handles finding the very parent.
        while (controller is PControllerReader) {
            if ((controller as PControllerReader).parent == null) { break; }
            controller = (controller as PControllerReader).parent;
        }
		return controller;
    }
}
