/*
 * Axis mapping asset whose leftPriority flag sets the priority passed to
 * DuoController.GetEitherDirection and where the written value goes: Movement when true, Aim when
 * false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PC_AM_BothAxis", menuName = "Input Mapping/Axis/Both")]
public class PC_AM_BothAxis : PC_AxisMapping
{
    public bool leftPriority = true;

    public override Vector2 ReadValue(DuoController controller)
    {
        return controller.GetEitherDirection(leftPriority);
    }

    public override void SetValue(PController pController, Vector2 value)
    {
        if (leftPriority)
            pController.Movement = value;
        else
            pController.Aim = value;
    }
}
