/*
 * Button mapping asset bound to the Exit action: it returns the DuoController's Exit PAction and
 * forwards press additions and resets to the PController's Exit.
 */
using FenriVex.Libraries;
using UnityEngine;


[CreateAssetMenu(fileName = "PC_BM_Exit", menuName = "Input Mapping/Button/Exit")]
public class PC_BM_Exit : PC_ButtonMapping
{
    public override PAction GetAction(DuoController controller)
    {
        return controller.controls.Exit;
    }

    public override void AddPress(
        PController pController, 
        bool pressCheck)
    {
        pController.Exit.AddPress(pressCheck);
    }

    public override void ResetPress(PController pController)
    {
        pController.Exit.ResetPress();
    }
}
