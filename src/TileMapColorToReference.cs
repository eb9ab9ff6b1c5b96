/*
 * Applies the inherited ColorReference to a Tilemap's color, which Awake finds on this object when
 * none is assigned.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileMapColorToReference : ColorReferenceSetter
{
    public Tilemap tilemap;

    private void Awake()
    {
        if (!tilemap)
            tilemap = GetComponent<Tilemap>();
    }

    public override void UpdateColor()
    {
        tilemap.color = color;
    }
}
