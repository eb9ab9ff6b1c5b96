/*
 * Holds one ColorReference for each of the red, green and blue channels; the parameterless
 * constructor defaults them to pure red, green and blue.
 */
using UnityEngine;

[System.Serializable]
public class ColorState
{
    public ColorReference redChannel;
    public ColorReference greenChannel;
    public ColorReference blueChannel;

    public ColorState()
    {
        redChannel = new ColorReference(Color.red);
        greenChannel = new ColorReference(Color.green);
        blueChannel = new ColorReference(Color.blue);
    }

    public ColorState(Color r, Color g, Color b)
    {
        redChannel = new ColorReference(r);
        greenChannel = new ColorReference(g);
        blueChannel = new ColorReference(b);
    }
}

[System.Serializable]
public class ActionableColorState : ColorState
{
    /// <summary>
    /// ColorMachine selects this state in play mode while this behaviour reports isActive.
    /// </summary>
    public ActionableBehaviour actionableBehaviour;

    public ActionableColorState(Color r, Color g, Color b, ActionableBehaviour actionable) : base(r, g, b)
    {
        actionableBehaviour = actionable;
    }
}
