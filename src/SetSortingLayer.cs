/*
 * Applies the chosen sorting layer and order to the attached renderer each time it is enabled, in
 * edit mode too.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer)), ExecuteAlways]
public class SetSortingLayer : MonoBehaviour
{
    public string sortingLayerName = "Default";
    public int sortingOrder;
    private Renderer renderer;

    private void Awake()
    {
        // Awake runs before OnEnable, so the cached renderer is set before OnEnable uses it.
        renderer = GetComponent<Renderer>();
    }

    private void OnEnable()
    {
        renderer.sortingLayerName = sortingLayerName;
        renderer.sortingOrder = sortingOrder;
    }
}
