/*
 * Axis mapping asset that reads the aim axis from a DuoController's controls and writes a value
 * into a PController's Aim.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PC_AM_Aim", menuName = "Input Mapping/Axis/Aim")]
public class PC_AM_Aim : PC_AxisMapping
{
    public override Vector2 ReadValue(DuoController controller)
    {
        return controller.controls.Aim;        
    }

    public override void SetValue(PController pController, Vector2 value)
    {
        pController.Aim = value;
    }
}
