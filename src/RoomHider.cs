/*
 * Keeps a room's ColorMachine transparency in step with whether it is the current room, where 1
 * means hidden. In edit mode, roomHidden is applied directly every frame. In play mode the room
 * starts hidden unless it is the first room. A change of current room then starts a curve-driven
 * show or hide transition. isActive reports whether the room is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class RoomHider : ActionableBehaviour
{
    public int roomID;
    public ColorMachine colorMachine;
    public TransitionValues showAnimation;
    public TransitionValues hideAnimation;
    public bool roomHidden = true;

    override public bool isActive => roomHidden;

    public float transparency
    {
        get
        {
            return colorMachine.transparency;
        }
        set
        {
            // In play mode the value goes through SetTransparency, while in edit mode the field is
            // written directly.
            if (Application.isPlaying) colorMachine.SetTransparency(value);
            else colorMachine.transparency = value;
        }
    }

    void Awake()
    {
        // A roomID of 0 counts as unset, so the ID is parsed from the object's name.
        if (roomID == 0) roomID = RoomManager.ParseRoomNum(gameObject.name);
    }

    private void OnEnable()
    {
        if (!colorMachine) colorMachine = GetComponent<ColorMachine>();
    }

    void Start()
    {
        if (Application.isPlaying)
        {
            roomHidden = !(RoomProperties.firstRoom.roomID == roomID);
            // The initial state is set without a transition, so the first room is visible from its
            // first frame.
            transparency = roomHidden ? 1 : 0;
            
        }      
    }

    private void LateUpdate()
    {
        if (!Application.isPlaying)
        {
            transparency = roomHidden ? 1 : 0; return;
        }

        // Transitions start only when roomHidden flips, so running every frame does not restart
        // them.
        if (RoomProperties.currentRoom.roomID != roomID)
        {
            if (!roomHidden)
            {
                roomHidden = true;
                CallTransition(hideAnimation);
            }
        }
        else if(roomHidden)
        {
            roomHidden = false;
            CallTransition(showAnimation);
        }
    }

    IEnumerator currentTransition;
    void CallTransition(TransitionValues transitionValues)
    {
        // The new transition starts from its own curve's value at 0, not from the transparency the
        // stopped one reached.
        if (currentTransition != null) StopCoroutine(currentTransition);
        currentTransition = Transition(transitionValues);
        StartCoroutine(currentTransition);
    }

    IEnumerator Transition(TransitionValues transitionValues)
    {
        float t = 0;
        while (t < 1)
        {
            transparency = transitionValues.curve.Evaluate(t);
            yield return null;
            // A time of 0 makes the step infinite, so the transition ends after one frame.
            t += Time.unscaledDeltaTime / transitionValues.time;
        }
        transparency = transitionValues.curve.Evaluate(1);
        currentTransition = null;
    }

    [System.Serializable]
    public class TransitionValues
    {
        public AnimationCurve curve;
        public float time;
    }
}
