using UnityEngine;

/// <summary>
/// Inject ActionableListeners and use an Actionable shortcut to instill behaviour into some object.
/// </summary>
public class Actionable_Funneler : ActionableBehaviour
{
    [Tooltip("Purely for designer to identify what funneler this is.")]
    public string referenceName;
    [Tooltip("The external behaviours this funneler listens to.")]
    public ActionableListener actionableBehaviours;

    bool active;
    public override bool isActive => active;

    /// <summary>
    /// Refreshed in LateUpdate so isActive reflects the listeners after this frame's Update calls
    /// have run.
    /// </summary>
    private void LateUpdate()
    {
        active = actionableBehaviours.ListenUpdate();
    }
}
