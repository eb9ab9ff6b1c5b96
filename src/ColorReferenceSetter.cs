/*
 * Pushes a ColorReference into some target on enable, and again every LateUpdate when
 * continuallyUpdate is set. Each subclass picks the target; the first one here sets the main
 * camera's background.
 */
using UnityEngine;

public class BGColorToReference : ColorReferenceSetter
{
    public override void UpdateColor()
    {
        Camera.main.backgroundColor = color;
    }
}


[ExecuteAlways]
public abstract class ColorReferenceSetter : MonoBehaviour
{
    public ColorReference color = new ColorReference(Color.white);
    public bool continuallyUpdate;

    void OnEnable()
    {
        UpdateColor();
    }

    private void LateUpdate()
    {
        if (continuallyUpdate)
            UpdateColor();
    }

    public abstract void UpdateColor();
}
