/*
 * Copies a ColorReference into a Light2D's color on each enable, in the editor too, using the
 * Light2D on this object when none is assigned.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

[ExecuteAlways]
public class SetColorReferece_Light2D : MonoBehaviour
{
    public Light2D light2D;
    public ColorReference colorReference;

    private void OnEnable()
    {
        if (!light2D)
            light2D = GetComponent<Light2D>();

        light2D.color = colorReference;
    }


}
