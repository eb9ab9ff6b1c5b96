/*
 * Fades an Image between transparent and the alpha it had at Awake, timed in unscaled seconds so
 * fades run during pauses. SetFade starts a fade-in or fade-out coroutine and records the target
 * state that isActive reports; the image is disabled whenever its alpha is zero. Each direction
 * has its own duration and easing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_ImageFade : ActionableBehaviour
{
    public Image image;
    public float fadeInTime = 1f;
    public float fadeOutTime = 1f;

    float defaultAlpha = 1;

    public bool activeOnAwake;

    bool active;

    public TransitionType fadeInTransition = TransitionType.smoothStop;
    public TransitionType fadeOutTransition = TransitionType.smoothStart;

    public enum TransitionType
    {
        standard, smoothStart, smoothStop
    }

    IEnumerator fadeCoroutine;

    public override bool isActive => active;

    private void Awake()
    {
        if (!image)
        {
            image = GetComponent<Image>();
        }
        defaultAlpha = image.color.a;
        active = activeOnAwake;

        if (!activeOnAwake)
        {
            SetAlpha(0);
        }
    }

    private void SetAlpha(float alpha)
    {
        Color c = image.color;
        c.a = alpha;
        image.color = c;
        image.enabled = alpha > 0;
    }

    public void SetFade(bool fade, bool overrideCurrent = true)
    {
        // Coroutines can't run on an inactive object. With overrideCurrent false, a request made
        // mid-fade is dropped and the target state stays unchanged.
        if (!gameObject.activeSelf) return;
        if(fade == active) return;
        if(fadeCoroutine != null)
        {
            if (overrideCurrent)
            {
                StopCoroutine(fadeCoroutine);
            }
            else
            {
                return;
            }
        }

        active = fade;

        fadeCoroutine = Fade(fade);
        StartCoroutine(fadeCoroutine);
    }

    IEnumerator Fade(bool fade)
    {
        var startAlpha = fade ? 0 : defaultAlpha;
        var destinationAlpha = fade ? defaultAlpha : 0;
        var transitionTime = fade ? fadeInTime : fadeOutTime;
        TransitionType transition = fade ? fadeInTransition : fadeOutTransition;

        float t = 0;
        while(t < transitionTime)
        {
            var a = Interpret(t / transitionTime, startAlpha, destinationAlpha, transition);
            // Alpha only moves in the fade's direction, so a fade-in started at 0.6 after an
            // interrupted fade-out holds 0.6 until the curve passes it.
            if (fade && a > image.color.a)
            {
                SetAlpha(a);
            }
            else if (!fade && a < image.color.a)
            {
                SetAlpha(a);
            }

            t += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        // A zero duration skips the loop and sets the final alpha at once.
        SetAlpha(destinationAlpha);
        fadeCoroutine = null;
    }

    /// <summary>
    /// Maps normalised time 0 to 1 onto min..max; unknown types fall back to linear.
    /// </summary>
    float Interpret(float time, float min, float max, TransitionType transition = TransitionType.standard)
    {
        switch (transition)
        {
            case TransitionType.standard:
                return Mathf.Lerp(min, max, time);
            case TransitionType.smoothStart:
                return UMath.SmoothStart(time, 2, min, max);
            case TransitionType.smoothStop:
                return UMath.SmoothStop(time, 2, min, max);
            default:
                return Mathf.Lerp(min, max, time);
        }
    }

}
