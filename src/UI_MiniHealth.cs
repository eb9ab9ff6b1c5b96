/*
 * Shows a small bar for a Health component, taken from the parents if unset; without one or
 * without a bar the object turns itself off. Each health change shows the bar, sets its fill and
 * gradient colour, and hides it at once outside the current room or after one real second at full
 * health. While overrideHealthHider reports true the bar stays visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MiniHealth : MonoBehaviour
{
    public Health healthTracker;
    public Image healthBar;

    public Gradient healthGradient;

    GameObject renderObject;

    public ActionableListener overrideHealthHider;
    bool healthHiderOverridden = false;

    private void Awake()
    {
        // GetChild(0) needs at least one child; that child is what gets shown and hidden.
        renderObject = transform.GetChild(0).gameObject;
    }

    void OnEnable()
    {
        if (!healthTracker)
        {
            healthTracker = GetComponentInParent<Health>();
        }

        if (!healthTracker || !healthBar)
        {
            gameObject.SetActive(false);
            return;
        }

        healthTracker.OnHealthChanged += RenderHealth;
    }

    private void OnDisable()
    {
        if (healthTracker)
        {
            healthTracker.OnHealthChanged -= RenderHealth;
        }
    }

    void Update()
    {
        if (overrideHealthHider.ListenUpdate())
        {
            healthHiderOverridden = true;
            renderObject.SetActive(true);
        }
        else if (healthHiderOverridden)
        {
            healthHiderOverridden = false;
            if (healthTracker.health == healthTracker.maxHealth)
            {
                StartCoroutine(HideHealth(1f));
            }
        }
    }

    IEnumerator HideHealth(float t)
    {
        yield return new WaitForSecondsRealtime(t);
        renderObject.SetActive(false);
    }

    void RenderHealth(object sender, EventArgs e)
    {
        // Cancels a pending hide so a change during the one-second delay keeps the bar up.
        StopAllCoroutines();
        renderObject.SetActive(true);

        // hide if room doesn't match current room
        if (healthTracker.room != null && healthTracker.room != RoomProperties.currentRoom)
        {
            renderObject.SetActive(false);
        }
        // hide if full health
        else if (healthTracker.health == healthTracker.maxHealth)
        {
            StartCoroutine(HideHealth(1f));
        }

        healthBar.fillAmount = healthTracker.healthPercent;

        // At one health or less the bar takes the gradient's start colour regardless of percent.
        if (healthTracker.health <= 1)
        {
            healthBar.color = healthGradient.Evaluate(0);
        }
        else
        {
            healthBar.color = healthGradient.Evaluate(healthTracker.healthPercent);
        }
    }
}
