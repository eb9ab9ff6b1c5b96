/*
 * Each LateUpdate rotates this object about z to face the direction of a DirectionalBehaviour,
 * which is looked up on the same object if not assigned.
 */
using UnityEngine;

public class RotateSpriteToDirectionalBehaviour : MonoBehaviour
{
    public DirectionalBehaviour directionalBehaviour;
    public bool holdRotation = false;

    protected void Awake()
    {
        if (!directionalBehaviour) {
            directionalBehaviour = GetComponent<DirectionalBehaviour>();
        }
    }

    protected virtual void LateUpdate()
    {
        // With holdRotation set, a zero direction keeps the last rotation.
        if (holdRotation && directionalBehaviour.direction == Vector2.zero) { return; }

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, directionalBehaviour.direction.ToDeg()));
    }
}
