/*
 * Damages the Health of whatever rigidbody owner it touches, through trigger or solid contact
 * depending on onTrigger. After a hit it plays an optional sound, spawns an optional particle
 * effect, optionally damages its own Health and raises onDamageEvent. A coroutine blocks further
 * hits until the next fixed update, so several contacts in one physics step count only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CollisionDamager : MonoBehaviour
{
    public int damage = 1;
    private bool canHit = true;
    public Collider2D collider;
    Health health;
    public bool onTrigger = false;
    public int damageSelf = 0;
    public DamageTypes damageTypes;
    public AudioClipGroup damageSound;
    public AutoDestructParticleSystem damageParticleEffect;
    public UnityEvent onDamageEvent;

    AudioSenderScript audioSenderScript;

    void Awake()
    {
        if (!collider)
            collider = GetComponent<Collider2D>();

        health = GetComponent<Health>();

        // Without its own Health, self-damage is switched off, so DamageObject never calls a
        // missing component.
        if (!health)
            damageSelf = 0;

        audioSenderScript = new AudioSenderScript();
    }


    /// <summary>
    /// A collider with no attached Rigidbody2D, such as static level geometry, is not hit.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (onTrigger && collision.attachedRigidbody)
            DamageObject(collision.attachedRigidbody.gameObject);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!onTrigger && collision.collider.attachedRigidbody)
            DamageObject(collision.collider.attachedRigidbody.gameObject);

    }

    public void DamageObject(GameObject obj)
    {
        if (!canHit)
            return;

        // The cooldown starts even when the touched object has no Health, so touching anything
        // blocks other hits in the same step.
        StartCoroutine(HitCooldown());

        Health health = obj.GetComponent<Health>();

        if (health)
        {
            health.Damage(damage, damageTypes);

            if (damageSound)
                audioSenderScript.PlaySound(damageSound);

            if (damageParticleEffect)
                Instantiate(
                    damageParticleEffect.gameObject,
                    transform.position,
                    Quaternion.identity);

            // Any positive damageSelf deals 1 point to this object's own Health.
            if (damageSelf > 0)
                this.health.Damage(1);

            onDamageEvent?.Invoke();

        }
    }

    IEnumerator HitCooldown()
    {
        canHit = false;
        yield return new WaitForFixedUpdate();
        canHit = true;
    }
}
