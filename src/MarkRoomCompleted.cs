/*
 * Finds its room once at Awake and forwards completion marks to it, so callers need not locate the
 * room.
 */
using UnityEngine;

public class MarkRoomCompleted : MonoBehaviour
{
    private RoomManager currentRoom; 

    void Awake()
    {
        currentRoom = RoomManager.GetCurrentRoom(gameObject);
    }

    public void MarkForCompletion(bool complete)
    {
        currentRoom.MarkForCompletion(complete);
    }
}
