/*
 * Each time this component is enabled, its required 2D collider is set to merge into a composite
 * collider.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[RequireComponent(typeof(Collider2D))]
public class UsedByCompositeOnEnable : MonoBehaviour
{
    Collider2D collider;

    void Awake() {
        // Awake runs before OnEnable, so the collider is cached by the time it is used.
        collider = GetComponent<Collider2D>();
    }

    void OnEnable()
    {
        collider.usedByComposite = true;
    }
}
