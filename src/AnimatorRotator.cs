/*
 * Each LateUpdate, reads another directional behaviour, clamps its axes and feeds the result to
 * the animator floats ControlsAimX and ControlsAimY. It exposes the same clamped vector as its own
 * direction.
 */
using UnityEngine;

public class AnimatorRotator : DirectionalBehaviour
{
    Vector2 dir = Vector2.zero;
    public override Vector2 direction => dir;
    public override bool isActive => direction != Vector2.zero;

    public PC_AxisMapping aimAxisMapped;
    public DirectionalBehaviour directionalBehaviour;
    public Animator animator;
    public bool holdRotation;

    private void Awake()
    {
        if (!directionalBehaviour)
            directionalBehaviour = GetComponent<DirectionalBehaviour>();
    }

    void LateUpdate()
    {
        // With holdRotation set, a zero input keeps the previous direction, so the animator keeps
        // facing the last way.
        if (holdRotation && directionalBehaviour.direction == Vector2.zero) return;

        dir = directionalBehaviour.direction.ClampAxis();
        animator.CheckSetFloat("ControlsAimX", direction.x);
        animator.CheckSetFloat("ControlsAimY", direction.y);
    }
}
