/*
 * Keeps the scene-wide room state. Awake gathers a static list of the RoomManagers under the
 * object tagged RoomRoot and takes the first as firstRoom. Each LateUpdate sets the current room
 * from the room of the entity taken from the possession tracker's root possessor when enabled.
 * Room enter, exit and reset notifications go out through its delegates.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomProperties : SingletonBehaviour<RoomProperties>
{
    static public List<RoomManager> collectedRooms { get; private set; } = new List<RoomManager>();

    static public RoomManager currentRoom;

    static public Entity currentEntity { get; private set; }

    static public RoomManager firstRoom {get;private set;}

    public RoomEvent EnterRoom, ExitRoom, ResetRoom;

    public void RoomReset(RoomManager room)
    {
        // Restores normal time before broadcasting, so a reset made during a pause leaves the game
        // running.
        Time.timeScale = 1f;

        if (room)
            ResetRoom?.Invoke(room);
    }

    public delegate void RoomEvent(RoomManager room);

    private void Awake()
    {
        base.Awake();

        CollectRooms();
    }

    private void CollectRooms()
    {
        RoomProperties.collectedRooms.Clear();
        collectedRooms.AddRange(GameObject.FindGameObjectWithTag("RoomRoot").transform.GetComponentsInChildren<RoomManager>());

        if (collectedRooms.Count > 0)
        {
            firstRoom = collectedRooms[0];
        }
    }

    private void OnEnable()
    {
        currentEntity = PossessTracker.Instance.rootPossessor.GetComponent<Entity>();
    }

    /// <summary>
    /// Linear search that returns the first room with that ID, or null when none matches.
    /// </summary>
    public RoomManager GetRoomById(int id)
    {
        foreach (RoomManager r in collectedRooms)
        {
            if (r.roomID == id) { return r; }
        }

        return null;
    }

    private void LateUpdate()
    {
        if (currentEntity)
        {
            currentRoom = currentEntity.room;
            
        }
        else {
            currentRoom = null;
        }
    }
}
