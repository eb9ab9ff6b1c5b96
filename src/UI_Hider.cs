/*
 * Slides the object between its starting position and a hide position with curve-driven
 * coroutines, and can hide it for each cutscene through CutsceneManager's start and end events.
 * The hide position is an offset from the start unless useWorldSpace is set. Hidden flips as soon
 * as a transition begins.
 */
using System.Collections;
using UnityEngine;

public class UI_Hider : MonoBehaviour
{
    public Vector2 hidePosition = Vector2.zero;

    public float transitionTime = 0.2f;

    public bool hideOnCutscene = true;

    public bool useWorldSpace = false;

    public AnimationCurve hideAnimation;
    public AnimationCurve showAnimation;

    private Vector2 defaultPosition;

    public bool startHidden = false;

    IEnumerator transitionCoroutune;

    public bool Hidden { get; private set; }


    private void Awake()
    {
        defaultPosition = transform.position;
        if (startHidden)
        {
            transform.position = useWorldSpace ? hidePosition : hidePosition + defaultPosition;
            Hidden = true;
        }
    }

    private void OnEnable()
    {
        if (hideOnCutscene)
        {
            SingletonBehaviour<CutsceneManager>.Instance.Start += Hide;
            SingletonBehaviour<CutsceneManager>.Instance.End += Show;
        }
    }

    private void OnDisable()
    {
        // Removing a handler that was never added does nothing, so this runs whether or not
        // hideOnCutscene is set.
        SingletonBehaviour<CutsceneManager>.Instance.Start -= Hide;
        SingletonBehaviour<CutsceneManager>.Instance.End -= Show;
    }

    public void Show()
    {
        Hide(false);
    }

    public void Hide()
    {
        Hide(true);
    }

    public void Hide(bool hide = true)
    {
        // Requests for the current state are ignored, so repeated events don't restart the slide.
        if (hide == Hidden) return;

        if (transitionCoroutune != null)
        {
            StopCoroutine(transitionCoroutune);
        }

        Vector2 pos = defaultPosition;
        if (hide)
        {
            pos = useWorldSpace ? hidePosition : hidePosition + defaultPosition;
        }

        transitionCoroutune = MoveTo(pos, hide ? hideAnimation : showAnimation, transitionTime);
        StartCoroutine(transitionCoroutune);

        Hidden = hide;
    }

    IEnumerator MoveTo(Vector2 position, AnimationCurve animation, float time = 0.2f)
    {
        Vector2 startPosition = transform.position;

        float t = 0;
        while (t <= 1)
        {
            transform.position = Vector2.Lerp(startPosition, position, animation.Evaluate(t));
            yield return null;
            // t runs from 0 to 1 over time seconds of scaled time, about 12 frames at 0.2 s and 60
            // fps; it can overshoot 1, so the end point is set again after the loop.
            t += Time.deltaTime / time;
        }
        transform.position = Vector2.Lerp(startPosition, position, animation.Evaluate(1));

        transitionCoroutune = null;
    }

}
