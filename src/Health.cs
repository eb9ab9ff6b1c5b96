using System;
using System.Collections;
using FenriVex;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Monobehaviour for an an Entity that has a health component.
/// </summary>
public class Health : Entity {
	/// <summary>
	/// If the entity has hitstun when damaged.
	/// </summary>
	[HideInInspector]
	public bool hasHitstun = true;
	/// <summary>
	/// The normaly HP of the entity.
	/// </summary>
	[HideInInspector]
	public int maxHealth = 1;
	/// <summary>
	/// The amount of health that the entity has.
	/// </summary>
	[HideInInspector]
	public int health = 1;
	/// <summary>
	/// All bits set, so every damage type hurts by default.
	/// </summary>
	public DamageTypes vulnerableDamageTypes = (DamageTypes)(-1);
	public bool allowTypelessDamage = true;

	/// <summary>
	/// The default amount of time that entity takes in hitstun.
	/// </summary>
	public float defaultHitstunTime { get; set; } = 0.3f;
	/// <summary>
	/// If the entity has attained hitstun from being damaged or nagtively healed.
	/// </summary>
	public bool inHitstun { get; private set; }

    public float respawnInvulnerabilityTime = 1f;
	public bool ignoreProjectileDamage;
	[HideInInspector]
	public bool isInvincible;
	private Animator toHitstun_Animator;
	private bool canHitstunAnim = false;

	/// <summary>
	/// If the camera shakes when targeted entity is damaged.
	/// </summary>
	public bool cameraShakeOnFocalDamage = true;
	public bool cameraShakeOnDeath = true;
	public float cameraShakeMultiplier = 2f;
	public bool cameraShakeOnGlobalDamage = false;

	//Access
	/// <summary>
	/// Returns the remaining health as a fraction of the maximum health.
	/// </summary>
	public float healthPercent { get { return ((float)health) / ((float)maxHealth); } }
	public float normalizedHitstunProgess { get; protected set; }

	public UnityEvent onDamage;
	public UnityEvent onHeal;

	protected void Awake() {
		base.Awake();
		toHitstun_Animator = GetComponent<Animator>();
		if (toHitstun_Animator && AnimParams.HasParameter("HitStun", toHitstun_Animator, AnimatorControllerParameterType.Float)) {
			canHitstunAnim = true;
		}
	}

	protected void OnEnable() {
		base.OnEnable();
		isInvincible = false;
		MaxHeal();
		SetHitstun(false);
	}

	protected override void ExitRoom() {
		base.ExitRoom();
		if (!travelsRooms) { MaxHeal(); }
	}

	public override void Respawn(Vector2 position, bool forceRespawn = false) {
		base.Respawn(position, forceRespawn);
        // Respawn invulnerability is skipped if the entity is already invincible, so an existing
        // invincibility is not cut short by this timer.
        if (respawnInvulnerabilityTime > 0f && !isInvincible) { StartCoroutine(InvulnerabilityTimer(respawnInvulnerabilityTime)); }
	}

    IEnumerator InvulnerabilityTimer(float time) {
        isInvincible = true;
        yield return new WaitForSeconds(time);
        isInvincible = false;
    }

	#region Events
	public event EventHandler OnHealthChanged;
	public event EventHandler OnDamage;
	public event EventHandler OnHeal;
	public event EventHandler HitstunStart;
	public event EventHandler HitstunEnd;
	public event EventHandler HitstunUpdate;
	#endregion

	public virtual void MaxDamage() {
		Damage(health);
	}

	/// <summary>
	/// Deals damage to the entity.
	/// </summary>
	/// <param name="damageAmount">The amount of damage.</param>
	public virtual void Damage(int damageAmount) {
		Damage(damageAmount, DamageTypes.none);
	}

	/// <summary>
	/// Deals damage to the entity.
	/// </summary>
	/// <param name="damageAmount">The amount of damage.</param>
	/// <param name="damageTypes">Damage type.</param>
	public virtual void Damage(int damageAmount, DamageTypes damageTypes) {
        if (isInvincible) { return; }
		if (!allowTypelessDamage && damageTypes == DamageTypes.none) { return; }
		// Typeless damage ignores the vulnerability mask and is gated only by allowTypelessDamage.
		if (damageTypes == DamageTypes.none || (vulnerableDamageTypes & damageTypes) != 0) {
			int prevHealth = health;
			health -= damageAmount;
			// Health is clamped at zero. If the clamped value is unchanged, which happens at zero
			// health or with zero damage, no events, shake or death follow.
			if(health < 0) { health  = 0; }
			if (prevHealth == health) { return; }

			OnHealthChanged?.Invoke(this, EventArgs.Empty);
			OnDamage?.Invoke(this , EventArgs.Empty);
			onDamage?.Invoke();

			if (cameraShakeOnGlobalDamage || 
				(cameraShakeOnFocalDamage && transform.IsControlFocal()) || 
				(cameraShakeOnDeath && health == 0)) {
					// Shake strength scales with the damage dealt before clamping, not with the
					// health actually lost.
					SingletonBehaviour<CameraShake>.Instance?.Shake(0.1f, damageAmount * cameraShakeMultiplier);
			}

			//Call Die function when health reaches zero
			if (health == 0) {
				Die();
			} else {
				//Optional hitstun animation, coroutine that takes l far in the hitstun the character is
				if (hasHitstun) {
					// The coroutine is started by name, so a new hit stops the timer already
					// running and starts its own.
					StopCoroutine("HitstunTimer");
					StartCoroutine("HitstunTimer", defaultHitstunTime);
				}
			}
		}
	}

	/// <summary>
	/// Heals the entity to maximum health.
	/// </summary>
	public virtual void MaxHeal() {
		// With overheal, health can sit above the maximum. The difference is then negative, but
		// Heal never lowers health past the cap, because a negative amount only subtracts.
		Heal(maxHealth - health);
	}

	/// <summary>
	/// Heals the player based on the healthAmount parameter.
	/// </summary>
	/// <param name="healAmount">Amount of health restored.</param>
	/// <param name="overMax">If true, can overheal past maximum health.</param>
	public virtual void Heal(int healAmount, bool overMax = false) {
		int prevHealth = health;
		health += healAmount;
		if (health > maxHealth) {
			if (!overMax)
				health = maxHealth;
		}
		if (prevHealth == health) { return; }

		OnHealthChanged?.Invoke(this, EventArgs.Empty);
		OnHeal?.Invoke(this, EventArgs.Empty);
		onHeal?.Invoke();
	}

	/// <summary>
	/// Shakes out the health bar visuals.
	/// </summary>
	public void UpdateHealth() {
		OnHealthChanged?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>
	/// Normalized timer of hit stun accounting for variable FrameRate.
	/// </summary>
	/// <returns>The timer.</returns>
	/// <param name="hitstunTime">Hit stun time.</param>
	public IEnumerator HitstunTimer(float hitstunTime) {
		HitstunStart?.Invoke(this, EventArgs.Empty);
		normalizedHitstunProgess = 0f;

		SetHitstun();
		while (normalizedHitstunProgess < 1f) {
			HitstunUpdate?.Invoke(this, EventArgs.Empty);
			// Progress grows with real frame time. For example, with 0.3 s of hitstun at 60 fps,
			// it rises by about 0.056 per frame and ends after about 18 frames.
			normalizedHitstunProgess += (Time.deltaTime / hitstunTime);
			if (canHitstunAnim) { toHitstun_Animator.SetFloat("HitStun", 1f - normalizedHitstunProgess); }
			yield return null;
		}

		SetHitstun(false);
		HitstunEnd?.Invoke(this, EventArgs.Empty);
	}

	private void SetHitstun(bool hitstun = true) {
		inHitstun = hitstun;
		if (canHitstunAnim) { toHitstun_Animator.SetFloat("HitStun", 0f); }
	}
}
