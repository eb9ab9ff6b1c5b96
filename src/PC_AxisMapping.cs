/*
 * Base asset type that pairs reading a Vector2 from a DuoController with writing one into a
 * PController.
 */
using UnityEngine;

public abstract class PC_AxisMapping : ScriptableObject
{
    public abstract Vector2 ReadValue(DuoController controller);
    public abstract void SetValue(PController pController, Vector2 value);

}
