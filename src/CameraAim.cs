/*
 * Moves this transform, used as a camera aim point, to the object that PossessTracker reports as
 * currently possessed, offset along that object's input. Each LateUpdate first caches the new
 * target and its DuoController if the possessed object has changed, then places the point. Aim
 * input takes priority over movement input, and the offset eases toward it through MoveTowards.
 */
using Cinemachine;
using UnityEngine;
using PowerTools;

public class CameraAim : MonoBehaviour
{
    public bool active = true;
    public float strength_lookahead = 8;
    public float strength_aim = 10f;
    [Range(0, 50)]
    public float smoothing; //Higher is smoother
    public Transform overrideTarget;
    private GameObject target;
    private DuoController target_controller;
    private Vector2 lastInput = Vector2.zero;
    /// <summary>
    /// Both directions read zero when the target has no DuoController, which leaves the point on
    /// the target.
    /// </summary>
    public virtual Vector2 aimDirection
    {
        get
        {
            if (!target_controller)
                return Vector2.zero;

            return UMath.ClampAxis(target_controller.controls.Aim);
        }
    }
    public virtual Vector2 lookaheadDirection
    {
        get
        {
            if (!target_controller)
                return Vector2.zero;

            return UMath.ClampAxis(target_controller.controls.Movement);
        }
    }
    void LateUpdate()
    {
        if (!PossessTracker.currentTarget)
            return;

        AssignTarget();
        UpdatePosition();
    }

    private void AssignTarget()
    {
        GameObject nTarget = PossessTracker.currentTarget.gameObject;

        if (target != nTarget)
        {
            target = nTarget;
            target_controller = target.GetComponent<DuoController>();
        }
    }

    void UpdatePosition()
    {
        if (!active)
        {
            transform.position = target.transform.position;
            return;
        }

        if (overrideTarget)
        {
            transform.position = overrideTarget.position;
            return;
        }

        bool aimActive = aimDirection != Vector2.zero;

        Vector2 targetInput =
            aimActive ? aimDirection : lookaheadDirection;

        // The step is per frame and not scaled by time: smoothing 0 allows 2 units per frame,
        // while smoothing 3 allows 0.5, so larger values ease in more slowly.
        float speed = 2 / (smoothing + 1);

        Vector2 input = Vector2.MoveTowards(lastInput, targetInput, speed);

        lastInput = input;

        float strength = strength_lookahead;

        // Aiming while also moving halves the aim offset: strength_aim 10 gives 5, and aiming
        // while standing still gives the full 10.
        if (aimActive)
            if (lookaheadDirection != Vector2.zero)
                strength = strength_aim / 2f;
            else
                strength = strength_aim;

        transform.position = input * strength + new Vector2(
            target.transform.position.x,
            target.transform.position.y);
    }
}
