/*
 * Singleton that shows a title and subtitle. After an optional delay it sets both texts and makes
 * them transparent in their configured colors. It fades the title in, then the subtitle after a
 * stagger, lingers, and fades them out the same way. The start delay uses scaled time, but the
 * stagger, linger and fades use real time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class LevelTitler : SingletonBehaviour<LevelTitler>
{
    public ColorReference titleColor = new ColorReference(Color.white);
    public ColorReference subtitleColor = new ColorReference(Color.white);

    public TextMeshProUGUI titleTextBox;
    public TextMeshProUGUI subtitleTextBox;

    public float fadeInTime = .5f;
    public float lingerTime = 5f;
    public float fadeOutTime = 1f;

    public float enter_timeDifferenceBetweenTextLines = 0.3f;
    public float exit_timeDifferenceBetweenTextLines;

    public AnimationCurve fadeInCurve;
    public AnimationCurve fadeOutCurve;

    IEnumerator c_DisplayCoroutine;

    public void Display(string title, string subtitle, float startDelay = 0)
    {
        // A new Display replaces any sequence still running, with the fades it started.
        if (c_DisplayCoroutine != null)
        {
            StopAllCoroutines();
        }
        // Kept so that Display can tell whether a sequence is running. It is cleared when the
        // sequence ends.
        c_DisplayCoroutine = DisplayCoroutine(title, subtitle, startDelay);
        StartCoroutine(c_DisplayCoroutine);
    }

    IEnumerator DisplayCoroutine(string title, string subtitle, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);
        titleTextBox.SetText(title);
        subtitleTextBox.SetText(subtitle);

        Color col = titleColor;
        // Alpha is forced to zero so both lines start invisible whatever alpha the color
        // references hold.
        col.a = 0f;
        titleTextBox.color = col;

        col = subtitleColor;
        col.a = 0f;
        subtitleTextBox.color = col;

        StartCoroutine(Fade(titleTextBox, fadeInTime, fadeInCurve));
        yield return new WaitForSecondsRealtime(enter_timeDifferenceBetweenTextLines);
        // Only the subtitle fade is awaited. With a 0.3 stagger and a 0.5 fade, the title finishes
        // at 0.5 s, the subtitle at 0.8 s, and the linger starts then.
        yield return StartCoroutine(Fade(subtitleTextBox, fadeInTime, fadeInCurve));

        yield return new WaitForSecondsRealtime(lingerTime);

        // The exit stagger defaults to 0, so both lines fade out together.
        StartCoroutine(Fade(titleTextBox, fadeOutTime, fadeOutCurve));
        yield return new WaitForSecondsRealtime(exit_timeDifferenceBetweenTextLines);
        yield return StartCoroutine(Fade(subtitleTextBox, fadeOutTime,fadeOutCurve));

        c_DisplayCoroutine = null;
    }

    IEnumerator Fade(TextMeshProUGUI textBox, float time, AnimationCurve curve)
    {
        // The curve's end value picks the case: a curve ending at 1 reactivates the box first, and
        // one ending at 0 deactivates it afterwards.
        if(curve.Evaluate(1) == 1) textBox.gameObject.SetActive(true);

        float t = 0;
        while (t < 1)
        {
            textBox.color = textBox.color.GetColorAlpha(curve.Evaluate(t));
            yield return null;
            // t advances after the yield, so the first frame shows curve(0). A time of 0 makes the
            // step infinite, which ends the loop after one frame.
            t += Time.unscaledDeltaTime / time;
        }
        // Sets the exact end value, since t usually overshoots 1.
        textBox.color = textBox.color.GetColorAlpha(curve.Evaluate(1));

        if (curve.Evaluate(1) == 0) textBox.gameObject.SetActive(false);
    }
}
