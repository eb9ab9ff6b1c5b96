/*
 * Chooses which PController drives an object: player input, the AI controller of an
 * AIPControllerHolder, or an AsleepController. A coroutine ticks each frame to drop dead holders
 * and swap to the pause controller while any holder or universalPause holds controls, and back
 * when the hold ends. On each switch the old controller's actions are passed to the new one.
 * LateUpdate copies movement and aim into animator parameters, and Update disables the AI brain
 * while the player controls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

[DisallowMultipleComponent]
public class DuoController : MonoBehaviour {
	[HideInInspector] public bool canBeAI = true;
	public bool canBePlayer = true;
	public bool startAsPlayer;
	private bool isPlayerBuffer = false;
	public bool isPlayer { get; protected set; } = false;

	protected AIPControllerHolder aiBrain;
	public virtual PController controls {
		get; private set;
	}
	protected PController p_aiControls { get; set; }
	protected AIPController aiControls { get; set; }
	protected PController p_playerControls { get; set; }
	protected PlayerPController playerControls { get; set; }

	// Animator related
	private Animator animator;
	
	// Holding Controls
	private List<MonoBehaviour> holders = new List<MonoBehaviour>();
	/// <summary>
	/// Separate instances: asleep fills a missing side, pause replaces the controls during a hold,
	/// so SwitchControls treats them as different controllers.
	/// </summary>
	private AsleepController asleep = new AsleepController();
	private AsleepController pause = new AsleepController();
	/// <summary>
	/// Hold state from the previous tick; HolderUpdate switches only when the current state
	/// differs.
	/// </summary>
	private bool holdBuffer = false;

	// *Tick State
	public static bool universalPause = false;
    /// <summary>
    /// Created once in Awake, so OnEnable and OnDisable start and stop the same enumerator and its
    /// loop resumes rather than restarts.
    /// </summary>
    private IEnumerator Ticker;

    /// <summary>
    /// Example: with no holders, universalPause alone still holds controls.
    /// </summary>
    public bool holdControls { get { return holders.Count > 0 || universalPause; } }

	public void AddHolder(MonoBehaviour holder) {
		// Duplicates are ignored, so one RemoveHolder call releases a holder.
		if (!holders.Contains(holder)) { holders.Add(holder); }
	}

	public void RemoveHolder(MonoBehaviour holder) {
		if (holders.Contains(holder)) { holders.Remove(holder); }
	}

    protected virtual void Awake() {
		// Request an AIPController from the GameObject

		if (canBePlayer) {
			playerControls = new PlayerPController();
			p_playerControls = playerControls;
		} else
			p_playerControls = asleep; // this takes care of AI controls

		aiBrain = GetComponent<AIPControllerHolder>();
		if (aiBrain) { // if we do have an AI brain, then assign.
			aiControls = aiBrain.controller;
			canBeAI = true;
			p_aiControls = aiControls;
		} else { 
			p_aiControls = asleep; 
			canBeAI = false;
		}
		
		// reset forces the assignment even when startAsPlayer matches the initial isPlayer, and
		// bypasses the hold check.
		SetPController(startAsPlayer, reset: true);
		isPlayer = startAsPlayer;

		animator = GetComponent<Animator>();
		Ticker = Tick();
	}

	protected virtual void OnEnable() {
		if (playerControls != null) { playerControls.EnableControls(); }
		if (animator) { animator.CheckSetBool("Online", true); }

		StartCoroutine(Ticker);
	}

	protected virtual void OnDisable() {
        StopCoroutine(Ticker);
		// Holds do not survive disabling; holdBuffer keeps its value, so if a hold was active the
		// next tick switches back from pause.
		holders.Clear();

		if (playerControls != null) { playerControls.DisableControls(); }
		if (animator) { animator.CheckSetBool("Online", false); }
    }

	private IEnumerator Tick() {
		while (true) {
			// Yielding first makes TickUpdate run once per frame, after Update, starting the frame
			// after the coroutine starts.
			yield return null;
            TickUpdate();
        }
	}

	protected virtual void TickUpdate() {
		HolderUpdate();
	}

    private void HolderUpdate() {
		HoldScan();

		if (holdBuffer != holdControls) {
			// Entering a hold swaps in pause; leaving it reapplies the recorded side with reset,
			// which passes the actions back from pause.
			if (holdControls) { SwitchControls(pause); }
			else { SetPController(isPlayer, true); }
		}

		holdBuffer = holdControls;
    }

    private void HoldScan() {
		if (holders.Count == 0) { return; }
        // Iterates backward so removing an entry does not skip the next one.
        for (int i = holders.Count - 1; i >= 0; i--) {
			MonoBehaviour holder = holders[i];
			// A holder is dropped once destroyed, disabled, or on an inactive object.
			if (!holder || !holder.isActiveAndEnabled || !holder.gameObject.activeSelf) {
				holders.Remove(holder);
			}
		}
    }

    /// <summary>
    /// Example: with prioritizeMovement true, movement (0, 0) and aim (1, 0) returns (1, 0).
    /// </summary>
    public Vector2 GetEitherDirection(bool prioritizeMovement = true) {
		if (controls == null) { return Vector2.zero; }

		if (prioritizeMovement) {
			if (controls.Movement != Vector2.zero) { return controls.Movement; }
			return controls.Aim;
		}

		if (controls.Aim != Vector2.zero) { return controls.Aim; }

		return controls.Movement;
	}

    protected virtual void Update() {
		// Activity check:
		if (aiBrain) { aiBrain.enabled = !isPlayer; }
	}

	protected virtual void LateUpdate() { 
		// The animator updates before object updates, so controller values are
		// passed into the animator here to minimize frame latency.
		PassAnimatorParameters();
	}

	// [4 methods] controls updating/switching
	private void SwitchControls(PController newControls) {
		// Does nothing when newControls is already in place, so actions are never passed onto
		// themselves.
		if (controls != null && controls != newControls) {
			PController oldControls = controls;
			controls = newControls;
			SwitchPActions(oldControls, controls);
		}
	}
	protected void PassAnimatorParameters() {
		if (!animator) { return; }

		animator.CheckSetBool("ControlsMovementIsActive", controls.Movement != Vector2.zero);
		animator.CheckSetFloat("ControlsMovementX", controls.Movement.x);
		animator.CheckSetFloat("ControlsMovementY", controls.Movement.y);

		animator.CheckSetBool("ControlsAimIsActive", controls.Aim != Vector2.zero);
		animator.CheckSetFloat("ControlsAimX", controls.Aim.x);
		animator.CheckSetFloat("ControlsAimY", controls.Aim.y);
	}
	protected void SwitchPActions(PController oldController, PController newController) {
		newController.SubAction.PassActions(oldController.SubAction, carryOverActions: true);
		newController.TriggerAction.PassActions(oldController.TriggerAction, carryOverActions: true);
		newController.Exit.PassActions(oldController.Exit, carryOverActions: true);
		newController.Speak.PassActions(oldController.Speak, carryOverActions: true);
	}
	public void SetPController(bool isPlayerControlling, bool reset = false) {
		// With reset false, a call matching the current side does nothing, and while paused
		// controls are in place it only records the side that HolderUpdate restores.
		if (isPlayerControlling != isPlayer || reset) {
			if (holdBuffer && !reset) { isPlayer = isPlayerControlling; return; }
			PController oldControls = controls;
			if (isPlayerControlling) { controls = p_playerControls; }
			else { controls = p_aiControls; }

			// oldControls is null on the first Awake call, when there are no actions to pass on.
			if (oldControls != null) { SwitchPActions(oldControls, controls); }
			isPlayer = isPlayerControlling;
		}
	}
}
