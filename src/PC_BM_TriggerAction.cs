/*
 * Button mapping asset bound to the TriggerAction action: it returns the DuoController's
 * TriggerAction PAction and forwards press additions and resets to the PController's
 * TriggerAction.
 */
using FenriVex.Libraries;
using UnityEngine;


[CreateAssetMenu(fileName = "PC_BM_TriggerAction", menuName = "Input Mapping/Button/TriggerAction")]
public class PC_BM_TriggerAction : PC_ButtonMapping
{
    public override PAction GetAction(DuoController controller)
    {
        return controller.controls.TriggerAction;
    }

    public override void AddPress(
        PController pController, 
        bool pressCheck)
    {
        pController.TriggerAction.AddPress(pressCheck);
    }

    public override void ResetPress(PController pController)
    {
        pController.TriggerAction.ResetPress();
    }
}
