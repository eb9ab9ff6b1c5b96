/*
 * Controls one room: its objects, camera, completion state and enter/exit events. The room counts
 * as active while RoomProperties.currentRoom points to it. LateUpdate compares that with whether
 * roomObjectFolder is active, and on a change fires the exit events (finishing a pending
 * completion first), switches the folder and respawns entities, or runs the entrance sequence.
 * ResetRoom, subscribed to the RoomProperties singleton while enabled, replays exit, deactivation,
 * reactivation and enter for this room only. A room flagged as starting registers itself in Awake,
 * then enters itself and takes the camera in Start.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RoomManager : ActionableBehaviour
{
    private void Awake()
    {
        // Only the first starting room to run Awake claims the static slot; other rooms flagged as
        // starting are ignored.
        if (isStartingRoom && (startingRoom == null)) { startingRoom = this; }

        if (!camera)
        {
            camera = GetComponentInChildren<CinemachineVirtualCamera>();
        }

        // A room ID of 0 is replaced by the second underscore-separated part of the object name;
        // e.g. "Room_12" gives 12, and a non-numeric part leaves 0.
        if (roomID == 0)
        {
            roomID = ParseRoomNum(gameObject.name);
        }

    }

    public static int ParseRoomNum(string input)
    {
        string[] split = input.Split('_');
        int result = 0;

        int.TryParse(split[1], out result);


        return result;
    }

    private void Start()
    {
        if (startingRoom == this)
        {
            RoomEnterance();

            RoomSwitcher.SetVirtualCamera(camera);
        }
    }

    private void OnEnable()
    {
        SingletonBehaviour<RoomProperties>.Instance.ResetRoom += ResetRoom;
    }
    private void OnDisable()
    {
        SingletonBehaviour<RoomProperties>.Instance.ResetRoom -= ResetRoom;
    }

    private void OnDestroy()
    {
        if (startingRoom == this)
        {
            startingRoom = null;
        }
    }

    public static RoomManager GetCurrentRoom(GameObject obj)
    {
        RoomManager roomObj = obj.GetComponentInParent<RoomManager>();

        if (roomObj)
        {
            return roomObj;
        }
        else
        {
            return null;
        }
    }

    public static int GetCurrentRoomID(GameObject obj) {
        RoomManager room = obj.GetComponentInParent<RoomManager>();

        if (room)
        {
            return room.roomID;
        }

        return 0;
    }

    public void ResetRoom(RoomManager room)
    {
        if (room == this)
        {
            Exit?.Invoke();
            SingletonBehaviour<RoomProperties>.Instance.ExitRoom?.Invoke(this);


            // Deactivating first means the following activation is never skipped by
            // SetObjectsActive's early return, and onlyDeactivated false lets it respawn every
            // eligible entity, not just inactive ones.
            SetObjectsActive(false, true);
            SetObjectsActive(true, false);


            Enter?.Invoke();
            SingletonBehaviour<RoomProperties>.Instance.EnterRoom?.Invoke(this);
        }
    }

    void FinalCompletionOnExit()
    {
        roomComplete = true;

        Complete?.Invoke();
    }

    void SetObjectsActive(bool set, bool onlyDeactivated = true)
    {
        // Does nothing when the folder is already in the requested state.
        if (roomObjectFolder.activeSelf == set)
        {
            return;
        }

        if (set)
        {
            roomObjectFolder.SetActive(true);
            List<Entity> entities = new List<Entity>();
            // Includes inactive children, since those are the ones to respawn; entities in the
            // independent folder are respawned too, although that folder itself is not toggled
            // here.
            entities.AddRange(roomObjectFolder.transform.GetComponentsInChildren<Entity>(true));
            entities.AddRange(roomObjectIndependentFolder.transform.GetComponentsInChildren<Entity>(true));

            foreach (Entity ch in entities)
            {
                // With onlyDeactivated, entities that are still active are left as they are.
                if (ch.gameObject.activeSelf && onlyDeactivated) { continue; }

                if (ch.respawnWithRoomReset)
                {
                    // In a completed room, entities marked to remain on reset keep their state;
                    // otherwise every entity flagged respawnWithRoomReset is respawned.
                    if (roomComplete)
                    {
                        if (!ch.remainOnResetIfRoomCompleted)
                        {
                            ch.Respawn(true);
                        }
                    }
                    else
                    {
                        ch.Respawn(true);
                    }

                }
            }
        }
        else
        {
            roomObjectFolder.SetActive(false);
        }
    }

    public GameObject roomObjectFolder, roomObjectIndependentFolder;

    public System.Action RoomDisable, RoomEnable;

    public bool roomComplete = false;

    public int roomID = 1;

    public System.Action Enter, Exit, Reset, Complete;


    public bool isStartingRoom = false;
    public static RoomManager startingRoom;

    public StringReference roomTitle, roomSubtitle;
    public bool displayTitleAfterFirstEnterance = false;
    public CinemachineVirtualCamera camera; 
    public Transform roomCompleteSpawn;

    private float enteranceCount = 0;
    public override bool isActive
    {
        get
        {
            return RoomProperties.currentRoom == this;
        }
    }

    bool markedForCompletion = false;

    private void LateUpdate()
    {
        // The folder's active state doubles as the record of whether the room was active last
        // frame, so these events fire once per change.
        if (roomObjectFolder.activeSelf != isActive)
        {
            if(!isActive)
            {
                // A completion marked while in the room takes effect only when the room stops
                // being current.
                if (markedForCompletion && !roomComplete)
                {
                    FinalCompletionOnExit();
                }

                Exit?.Invoke();
                SingletonBehaviour<RoomProperties>.Instance.ExitRoom?.Invoke(this);
                onRoomExit?.Invoke();
            }

            SetObjectsActive(isActive);

            if (isActive)
            {
                RoomEnterance();
            }
        }

    }

    public void MarkForCompletion(bool complete) {

        // Once complete, the room ignores further marks, so completion cannot be undone here.
        if (roomComplete) { return; }

        markedForCompletion = complete;
    }

    public void SetComplete(bool complete) {
        MarkForCompletion(complete);
    }

    public Transform spawnEntrance, spawnExit;

    public UnityEvent onFirstEnter, onRoomEnter, onRoomExit;

    void RoomEnterance() { 
        Enter?.Invoke();
        SingletonBehaviour<RoomProperties>.Instance.EnterRoom?.Invoke(this);

        // Counts entrances made through LateUpdate and Start; ResetRoom fires Enter without
        // passing through here, so it adds nothing.
        enteranceCount++;

        if (enteranceCount == 1)
        {
           onFirstEnter?.Invoke();
        }

        onRoomEnter.Invoke();

        // The title shows on the first entrance, or on every entrance when
        // displayTitleAfterFirstEnterance is set, as long as either string reference is set.
        if (enteranceCount == 1 || displayTitleAfterFirstEnterance) {
            if (roomTitle != null || roomSubtitle != null)
            {
                //display room title
                SingletonBehaviour<LevelTitler>.Instance?.Display(roomTitle, roomSubtitle, 0.3f);
            }
        }
    }
}
