/*
 * Shows a Health component's value as a row of hearts, each standing for two health points. Start
 * takes the tracked Health, falling back to the root possessor's, subscribes to its change event,
 * builds the heart materials and draws once; every later change redraws. Drawing grows or trims
 * the pooled hearts to the maximum, lays them out, then gives each a full, half or empty material
 * and animator flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Health : MonoBehaviour
{
    public GameObject heart;
    public Sprite heartSprite;
    public ColorReference HeartColor;
    public ColorReference HeartEmptyColor;

    public Material BaseMat;
    private Material fullHeart;
    private Material halfHeart;
    private Material emptyHeart;

    public Health healthTracker;

    List<GameObject> hearts = new List<GameObject>();

    public float heartSpacing = 1.333f;

    void Start()
    {
        if (!healthTracker)
        {
            healthTracker = SingletonBehaviour<PossessTracker>.Instance.rootPossessor.GetComponent<Health>();
        }
        healthTracker.OnHealthChanged += HealthSystem_OnHealthChanged;
        CreateMaterials();
        DrawHealth();
    }

    /// <summary>
    /// Each state tints the shader's three colour channels differently; the copies keep these tints
    /// off the BaseMat asset.
    /// </summary>
    private void CreateMaterials()
    {
        fullHeart = Instantiate(BaseMat);
        fullHeart.SetColor("_R_Color", HeartEmptyColor);
        fullHeart.SetColor("_G_Color", HeartColor);
        fullHeart.SetColor("_B_Color", HeartColor);

        halfHeart = Instantiate(BaseMat);
        halfHeart.SetColor("_R_Color", HeartEmptyColor);
        halfHeart.SetColor("_G_Color", HeartColor);
        halfHeart.SetColor("_B_Color", HeartEmptyColor);

        emptyHeart = Instantiate(BaseMat);
        emptyHeart.SetColor("_R_Color", HeartEmptyColor);
        emptyHeart.SetColor("_G_Color", HeartEmptyColor);
        emptyHeart.SetColor("_B_Color", HeartEmptyColor);
    }

    void OnDestroy()
    {
        // The tracked Health may outlive this UI, so its handler is removed here.
        if (healthTracker) healthTracker.OnHealthChanged -= HealthSystem_OnHealthChanged;
    }

    private void HealthSystem_OnHealthChanged(object sender, EventArgs e)
    {
        DrawHealth();
    }

    void Update()
    {
    }

    
    private void DrawHealth()
    {
        // Two health points per heart, rounded up. Example: maxHealth 5 and health 3 give 3
        // hearts, 2 of them holding health, and the odd remainder makes the second a half heart.
        int maxHearts = Mathf.CeilToInt(healthTracker.maxHealth / 2.0f);
        int health = Mathf.CeilToInt(healthTracker.health / 2.0f);
        bool brokenHeart = (healthTracker.health % 2) == 1;

        // create and update all hearts
        for (int i = 0; i < maxHearts; i++)
        {
            GameObject heartNode;
            // Pooled hearts are reused and only missing ones instantiated; each is re-anchored in
            // case its size changed.
            if (hearts.Count - 1 < i)
            {
                heartNode = Instantiate(heart, transform, false);
                RectTransform rect = heartNode.GetComponent<RectTransform>();
                AnchorHeart(rect, i);
                hearts.Add(heartNode);
            }
            else
            {
                heartNode = hearts[i];
                RectTransform rect = heartNode.GetComponent<RectTransform>();
                AnchorHeart(rect, i);
            }
        }

        // delete hearts extra hearts
        if (hearts.Count > maxHearts)
        {
            // Walking down from the end keeps removals from shifting entries still to visit.
            for (int i = hearts.Count - 1; i >= maxHearts; i--)
            {
                GameObject heart = hearts[i];
                hearts.Remove(heart);
                Destroy(heart);
            }
        }

        for (int i = 0; i < maxHearts; i++)
        {
            GameObject heart = hearts[i];
            Animator animator = heart.GetComponent<Animator>();
            Image image = heart.GetComponent<Image>();

            animator.SetBool("Last Heart", false);

            // Hearts before the last held one are full, those after are empty. At zero health the
            // last index is -1, so every heart is empty and none is flagged last.
            if ((health - 1) > i)
            {
                image.material = fullHeart;
                animator.SetBool("Has Heart", true);
            }
            else if ((health - 1) < i)
            {
                image.material = emptyHeart;
                animator.SetBool("Has Heart", false);
            }
            else
            {
                if (brokenHeart)
                {
                    image.material = halfHeart;
                }
                else
                {
                    image.material = fullHeart;
                }
                animator.SetBool("Has Heart", true);
                animator.SetBool("Last Heart", true);
            }
            animator.SetTrigger("Update");
        }
    }

    /// <summary>
    /// Pins the heart to the left edge, stretched over the full height, and steps it right by its
    /// smaller side times heartSpacing; a 30 by 40 heart at index 2 sits about 80 units in.
    /// </summary>
    void AnchorHeart(RectTransform rect, int index)
    {
        rect.anchorMin = new Vector2(0, 0);
        rect.anchorMax = new Vector2(0, 1);
        float size = rect.rect.height < rect.rect.width ? rect.rect.height : rect.rect.width;
        rect.anchoredPosition = new Vector2(size * heartSpacing * index, 0);
    }
}
