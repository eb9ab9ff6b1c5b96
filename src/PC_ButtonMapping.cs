/*
 * Base asset type that ties one button action to a DuoController for reading it and to a
 * PController for adding and resetting presses.
 */
using FenriVex.Libraries;
using UnityEngine;

public abstract class PC_ButtonMapping : ScriptableObject
{
    public abstract PAction GetAction(DuoController controller);
    public abstract void AddPress(
        PController pController,
        bool pressCheck);

    public abstract void ResetPress(PController pController);

}
