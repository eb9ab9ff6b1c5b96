/*
 * Axis mapping asset that reads the movement axis from a DuoController's controls and writes a
 * value into a PController's Movement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PC_AM_Movement", menuName = "Input Mapping/Axis/Movement")]
public class PC_AM_Movement : PC_AxisMapping
{
    public override Vector2 ReadValue(DuoController controller)
    {
        return controller.controls.Movement;
    }

    public override void SetValue(PController pController, Vector2 value)
    {
        pController.Movement = value;
    }
}
