/*
 * Moves the possessed entity between rooms when a rigidbody touches this switch. The destination
 * is the room with the next or previous ID, entered at its entrance or exit spawn, or else the
 * room containing a given spawn point. The entity is moved there and optionally given that spot as
 * its spawn point, the destination camera is activated and the entity is set up for the room. A
 * coroutine can pause time until the camera blend and any cutscene move finish.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.Events;
using System.Collections;

public class RoomSwitcher : MonoBehaviour
{
    public bool setSpawn = true;
    public bool pauseUntilTransitionEnds = true;
    public RoomDirection toDirection;

    public Transform spawnPoint;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!collision.rigidbody) { return; }

        RoomManager current = RoomManager.GetCurrentRoom(gameObject);
        RoomManager r;
        Transform spawn;

        // Forward and back depend on consecutive room IDs; e.g. a switch in room 3 going back
        // targets room 2 and spawns at its exit.
        switch (toDirection) { 
            case RoomDirection.forward:
                r = RoomProperties.Instance.GetRoomById(current.roomID + 1);
                spawn = r.spawnEntrance;
                break;
            case RoomDirection.back:
                r = RoomProperties.Instance.GetRoomById(current.roomID - 1);
                spawn = r.spawnExit;
                break;
            default:
                r = RoomManager.GetCurrentRoom(spawnPoint.gameObject);
                spawn = spawnPoint;
                break;
        }

        Entity e = collision.rigidbody.GetComponent<Entity>();

        // Only the currently possessed entity with travelsRooms set may switch rooms; any other
        // body is ignored after the destination lookup.
        if (!e || !e.travelsRooms || PossessTracker.currentTarget.gameObject != e.gameObject) { return; }

        CutsceneOverride co = e.GetComponent<CutsceneOverride>();

        if (co)
        {
            co.MoveToPoint(spawn.position, true);
        }
        else {
            Extensible.GoTo(e.transform, spawn.position, true);
        }

        if (setSpawn)
        {
            e.spawnPoint = spawn.position;
        }

        SetVirtualCamera(r.camera);

        e.RoomSetup(r);

        if (pauseUntilTransitionEnds)
        {
            StartCoroutine(PauseAndWait(co));
        }
    }

    /// <summary>
    /// Hands the current virtual camera's priority (or 1 if there is none) to the new camera and
    /// deactivates the old one; passing the current camera changes nothing.
    /// </summary>
    public static void SetVirtualCamera(CinemachineVirtualCamera camera) {

        if (camera == CameraProperties.currentVirtualCamera) { return; }

        int priority = 1;

        if (CameraProperties.currentVirtualCamera)
        {
            priority = CameraProperties.currentVirtualCamera.Priority;
            CameraProperties.currentVirtualCamera.Priority = 0;
            CameraProperties.currentVirtualCamera.gameObject.SetActive(false);
        }

        camera.gameObject.SetActive(true);
        camera.Priority = priority;
    }

    IEnumerator PauseAndWait(CutsceneOverride roomTransitionProperties = null) {

        TimeScaler.Instance.Pause(true, false, false);

        // Waits for the camera blend first, then for the cutscene move, before resuming time.
        while (CameraProperties.cinemachineBrain.IsBlending) { yield return null; }

        if (roomTransitionProperties)
        {
            while(roomTransitionProperties.isMoving) { yield return null; }
        }

        TimeScaler.Instance.Pause(false, false, false);
    }

    public enum RoomDirection { 
        directSpawnPoint,
        forward,
        back
    }
}
