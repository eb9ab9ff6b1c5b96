/*
 * At Awake, overrides RoomManager.startingRoom with the assigned room and can move this object to
 * that room's spawn entrance. With editorOnly set, it does nothing outside the editor.
 */
using UnityEngine;


public class RoomDebugger : MonoBehaviour
{
    public bool editorOnly = true;
    public RoomManager startingRoom;
    public bool jumpToStartingRoom;

    void Awake()
    {
        if (editorOnly)
        {
            if (!Application.isEditor) return;
        }
        if(startingRoom)
        {
            RoomManager.startingRoom = startingRoom;
            if (jumpToStartingRoom)
            {
                transform.GoTo(RoomManager.startingRoom.spawnEntrance.position);
            }
        }
    }
}
