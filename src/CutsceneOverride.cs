/*
 * Moves a DuoController's object under script control for cutscenes. Activating it switches the
 * DuoController to its AI side and the animator to unscaled time. MoveToPoint runs at most one
 * walk coroutine at a time, which moves the transform, drives RunSpeed and mirroring, and restores
 * the active state saved when it began once it arrives or is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutsceneOverride : AIPControllerHolder
{
    private bool active = false;
    public bool isActive {
        get { return active; }
        set {
            SetActive(value);
        }
    }

    public float moveSpeed = 1;
    public DuoController duoController;
    private Animator animator;

    private void Awake() {
        if (!duoController) {
            duoController = GetComponent<DuoController>(); }
        animator = GetComponent<Animator>();
    }

    private void SetActive(bool setActive) {
        // Same-value sets return early, so the controller and animator mode change only on a real
        // transition.
        if (setActive == active) { return; }

        duoController.SetPController(!setActive, false);
        active = setActive;

        if (animator) {
            animator.updateMode = active ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
        }
    }

    public bool isMoving { get { return c_MoveToPoint != null; } }
    public void MoveToPoint(Vector2 position, bool overrideCurrentMovement = true) {
        MoveToPoint(position, moveSpeed, overrideCurrentMovement);
    }
    public void MoveToPoint(Vector2 position, float speed, bool overrideCurrentMovement = true) {
        // With override false an ongoing walk is kept and this request dropped; with true the old
        // walk is stopped first, which restores its saved active state.
        if (c_MoveToPoint != null) {
            if (overrideCurrentMovement) { StopMoving(); }
            else { return; }
        }

        c_MoveToPoint = _MoveToPoint(position, speed);
        StartCoroutine(c_MoveToPoint);
    }
    public void StopMoving() {
        if (c_MoveToPoint != null) {
            StopCoroutine(c_MoveToPoint);
            c_MoveToPoint = null;
            if (animator) { animator.SetFloat("RunSpeed", 0); }
            // activeBuffer holds the state from before the walk began, so stopping mid-walk
            // returns to it rather than leaving the override active.
            isActive = activeBuffer;
        }
    }
    private IEnumerator c_MoveToPoint;
    private bool activeBuffer;
    private IEnumerator _MoveToPoint(Vector2 position, float speed) {
        // Setting Up
        activeBuffer = isActive;
        isActive = true;

        SpriteSelectiveMirrorer mirrorer = GetComponent<SpriteSelectiveMirrorer>();

        // MOVE MOVE MOVE
        while (Vector2.Distance(transform.position, position) > 0.05f) {
            // Example: speed 1 with a 0.016 s unscaled frame moves 0.016 units, and keeps moving
            // while time is paused.
            float amt = speed * Time.unscaledDeltaTime;

            Vector2 currentPosition = transform.position;
            Vector2 newPosition = Vector2.MoveTowards(currentPosition, position, amt);

            mirrorer?.ForceDirection(Extensible.DirectionTowards(currentPosition, newPosition));
            transform.position = new Vector3(newPosition.x, newPosition.y, transform.position.z);

            if (animator) { animator.SetFloat("RunSpeed", (Mathf.Abs(Vector2.Distance(currentPosition, newPosition) * moveSpeed)).SmoothStop(2)); }

            yield return new WaitForEndOfFrame();
        }

        if (animator) { animator.SetFloat("RunSpeed", 0); }

        // Reset
        isActive = activeBuffer;

        // Clearing the handle makes isMoving false, which ends Cutscene's wait loop.
        c_MoveToPoint = null;
    }
}
