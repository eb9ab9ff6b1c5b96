/*
 * Turns 2D collisions into an on/off state exposed through isActive. Each qualifying hit either
 * flips the state (toggle mode) or switches it on, records the collider and fires onCollision.
 * Leaving colliders are removed, and in non-toggle mode the last recorded one leaving switches it
 * off. The owning RoomManager is found in the parent hierarchy at Awake and subscribed to while
 * enabled, so entering the room restores the starting state unless the room is already complete.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using System.Linq;

public class CollisionActionableBehaviour : ActionableBehaviour
{
    List<Collider2D> currentColliders = new List<Collider2D>();

    public List<Collider2D> colliderThreshold = new List<Collider2D>();

    public bool isToggle = true, allowTurnOff = true, resetOnRoomEnter = true, remainIfRoomComplete = true;

    [Range(0, 60)]
    public float velocityThreshold;

    private bool _isActive;

    private bool defaultValue;

    public UnityEvent onCollision;

    private RoomManager currentRoom;

    public override bool isActive
    {
        get
        {
            return _isActive;
        }
    }

    void Awake()
    {
        currentRoom = RoomManager.GetCurrentRoom(gameObject);

        // Keeps the value _isActive has at Awake so RoomEnter has a state to reset to.
        defaultValue = isActive;
    }

    void OnEnable()
    {
        if (currentRoom)
        {
            currentRoom.Enter += RoomEnter;
        }
    }

    void OnDisable()
    {
        if (currentRoom)
        {
            currentRoom.Enter -= RoomEnter;
        }
    }

    void RoomEnter()
    {
        if (resetOnRoomEnter)
        {
            // The reset is skipped only when a room exists and is complete; with no room found it
            // always resets.
            if (!currentRoom || !currentRoom.roomComplete)
            {
                _isActive = defaultValue;
                currentColliders.Clear();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Hit(collision.collider, collision.relativeVelocity);
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        Exit(collision.collider);
    }

    bool Hit(Collider2D collider, Vector2 relativeVelocity, bool overrideVelocity = false)
    {
        // A hit counts when overrideVelocity is set, or when the collider is listed in
        // colliderThreshold (an empty list accepts any collider) and the relative speed reaches
        // velocityThreshold; e.g. a threshold of 5 accepts a speed of 5 but rejects 4.9.
        if (overrideVelocity || ((colliderThreshold.Count == 0 || colliderThreshold.Contains(collider)) && relativeVelocity.magnitude >= velocityThreshold))
        {
            if (isToggle)
            {
                // An active toggle that may not be turned off ignores the hit entirely, so nothing
                // is recorded and onCollision does not fire.
                if (isActive && !allowTurnOff) { return false; }
                _isActive = !_isActive;
            }
            else
            {
                _isActive = true;
            }

            currentColliders.Add(collider);

            onCollision?.Invoke();

            return true;
        }

        return false;
    }

    void Exit(Collider2D collider)
    {
        if (currentColliders.Contains(collider))
        {
            // A non-toggle switch turns off when its last recorded collider leaves.
            if (!isToggle && currentColliders.Count == 1)
            {
                _isActive = false;
            }

            currentColliders.Remove(collider);
        }
    }

    /// <summary>
    /// Applies a hit and, if it registered, the matching exit right away, so a toggle flips once
    /// while a non-toggle switch turns off again only if no other collider was recorded.
    /// </summary>
    public void Simulate(Collider2D collider, Vector2 relativeVelocity, bool overrideVelocity = false)
    {
        if (Hit(collider, relativeVelocity, overrideVelocity))
        {
            Exit(collider);
        }
    }
}
