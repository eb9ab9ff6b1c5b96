/*
 * Button mapping asset bound to the SubAction action: it returns the DuoController's SubAction
 * PAction and forwards press additions and resets to the PController's SubAction.
 */
using FenriVex.Libraries;
using UnityEngine;


[CreateAssetMenu(fileName = "PC_BM_SubAction", menuName = "Input Mapping/Button/SubAction")]
public class PC_BM_SubAction : PC_ButtonMapping
{
    public override PAction GetAction(DuoController controller)
    {
        return controller.controls.SubAction;
    }

    public override void AddPress(
        PController pController, 
        bool pressCheck)
    {
        pController.SubAction.AddPress(pressCheck);
    }

    public override void ResetPress(PController pController)
    {
        pController.SubAction.ResetPress();
    }
}
