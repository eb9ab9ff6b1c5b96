/*
 * Applies the inherited ColorReference to a SpriteRenderer, which Awake finds on this object when
 * none is assigned.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class SpriteRendererColorToReference : ColorReferenceSetter
{
    public SpriteRenderer spr;
    private void Awake()
    {
        if (!spr)
            spr = GetComponent<SpriteRenderer>();
    }


    public override void UpdateColor()
    {

        spr.color = color;
    }
}
