using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Hitbox : MonoBehaviour
{
    [HideInInspector]
    public Collider2D collider;

    public float defaultInvulnerability = .5f;

    void Awake()
    {
        collider = GetComponent<Collider2D>();
    }

    public void InvulnerabilityPeriod(float iTime)
    {
        // A new hit restarts the timer, so an older coroutine cannot re-enable the collider early;
        // the collider is enabled again first, so a zero time ends the earlier period.
        StopAllCoroutines();
        collider.enabled = true;
        StartCoroutine(InvulnerabilityCoroutine(iTime));
    }

    public void InvulnerabilityPeriod()
    {
        InvulnerabilityPeriod(defaultInvulnerability);
    }



    IEnumerator InvulnerabilityCoroutine(float t)
    {
        // Zero or negative times start no new period.
        if (t > 0f)
        {
            collider.enabled = false;
            yield return new WaitForSeconds(t);
            collider.enabled = true;
        }
    }
}
