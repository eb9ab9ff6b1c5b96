using System.Collections;
using System.Linq;
using FenriVex.Teams;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A projectile travelling in a direction with a speed, and can cause damage and collision.
/// </summary>
[RequireComponent(typeof(Health))]
public class Bullet : DirectionalBehaviour {
	/// <summary>
	/// The travel speed of the bullet.
	/// </summary>
	public float speed = 5f;
	/// <summary>
	/// Current lifespan of the bullet.
	/// </summary>
	protected float currentLifespan;
	/// <summary>
	/// The starting lifespan of the bullet.
	/// </summary>
	public float lifespan = 8f;
	/// <summary>
	/// The starting speed of the projectile.
	/// </summary>
	public float initSpeed { get; private set; }

	/// <summary>
	/// Damage inflicted on Entities on-hit.
	/// </summary>
	public int damage = 1;
	public DamageTypes damageTypes = DamageTypes.projectile;
	/// <summary>
	/// The particle that spawns when the bullet dies.
	/// </summary>
	public GameObject crashParticle;
	private Vector2 _direction;
	public virtual Vector2 bulletDirection { get {
			return _direction;
		}
		set { _direction = value.normalized; }
	}
	public override Vector2 direction => bulletDirection;
	public override bool isActive => direction != Vector2.zero;
	public bool bulletCanHit => canHit;

	/// <summary>
	/// Rigidbody of the bullet.
	/// </summary>
	private Rigidbody2D rb;
	/// <summary>
	/// Health script attatched to the bullet.
	/// </summary>
	[HideInInspector]
	public Health health;
	[HideInInspector]
	public Collider2D bulletCollider;
	/// <summary>
	/// The point where the bullet aligns to the floor level.
	/// </summary>
	public GameObject groundLevel;
	UnityAction Death;
	/// <summary>
	/// The gun instanciator that instanciated the bullet.
	/// </summary>
	[HideInInspector]
	public Gun gunInstanciator;
	/// <summary>
	/// The extra safety distance from the creator of the bullet.
	/// </summary>
	private float gunSafetyDistance = 1f;
	private Collider2D[] creatorColliders;
	/// <summary>
	/// The point where the bullet was instaciated at.
	/// </summary>
	private Vector2 startPoint;
	/// <summary>
	/// If the bullet can hit enetites that are within its gun safety distance.
	/// </summary>
	private bool avoidCreator = true;
	private ScreenProperties screenProperties;
	private PossessBody possessBody;
	[HideInInspector]
	public TeamPlayer lastPossessorTeam;
	private bool canHit = true;
	private AudioSenderScript audioSenderScript;
	public AudioClip gunShotSFX;
	public AudioClipGroup bulletPingSFX;
	public AudioClip bulletDestroySFX;
	public bool dieOnEntityHit = true;
	/// <summary>
	/// The time that has to pass before the bullet despawns outside the screen area.
	/// </summary>
	public float lifeOutsideScreen = 2.5f;
	public SpriteRenderer bulletSprite;
	[HideInInspector]
	public ContactFilter2D contactFilter2D;

	void Awake() {
		screenProperties = new(transform, 20f);
		audioSenderScript = new();
		rb = GetComponent<Rigidbody2D>();
		health = GetComponent<Health>();
		bulletCollider = groundLevel.GetComponent<Collider2D>();
		possessBody = GetComponent<PossessBody>();

		contactFilter2D = new();
		contactFilter2D.useLayerMask = true;
		contactFilter2D.SetLayerMask(Physics2D.GetLayerCollisionMask(bulletCollider.gameObject.layer));
	}

	/// <summary>
	/// Sets the projectile variables upon instantiation.
	/// </summary>
	protected virtual void Start() {
		//Misc setup
		initSpeed = speed;
		// The lifespan is reset here and again every frame while possessed, so a controlled bullet
		// never times out.
		currentLifespan = lifespan;
		Death = OnDeath;
		health.onDeath.AddListener(Death);
		audioSenderScript.PlaySound(gunShotSFX, 0f);

		//Bullet position setup
		groundLevel.transform.localPosition = new Vector2(0f, gunInstanciator.bulletHeight);
		bulletSprite.transform.localPosition = new(0f, 0f, gunInstanciator.bulletHeight);

		//RoomManager setup
		Entity entity = gunInstanciator.GetComponent<Entity>();
		if (entity) { health.RoomSetup(entity.room); }

		//Creator safety setup
		startPoint = transform.position;
		// The bullet starts inside or next to its shooter, so collisions with every shooter
		// collider are turned off until it has flown past the safety distance.
		creatorColliders = gunInstanciator.GetComponentsInChildren<Collider2D>();
		foreach (Collider2D col in creatorColliders) {
			Physics2D.IgnoreCollision(col, bulletCollider);
		}
	}

	private void Update() {
		if (possessBody && possessBody.isActive) {
			lastPossessorTeam = possessBody.node.Root.possessor.teamPlayer;
			currentLifespan = lifespan;
		}

		rb.velocity = direction * speed;
	}

	/// <summary>
	/// Moves the bullet and deals collision.
	/// </summary>
	protected void FixedUpdate() {
		//Creator safety check
		if (avoidCreator && Vector2.Distance(startPoint, transform.position) > gunSafetyDistance) {
			// Collision with the shooter is turned back on only once, after the bullet has moved
			// more than the safety distance from its start point.
			avoidCreator = false;
			foreach (Collider2D col in creatorColliders) {
				Physics2D.IgnoreCollision(col, bulletCollider, false);
			}
		}

		//Lifespan
		currentLifespan -= Time.deltaTime;
		if (currentLifespan <= 0) {
			health.Die();
		}

		CheckCollision();
	}

	/// <summary>
	/// Locks the direction of the bullet on another entity.
	/// </summary>
	/// <returns>Bullet direction.</returns>
	/// <param name="currentDirection">The current direction.</param>
	/// <param name="teamPlayer">Enemy list.</param>
	public Vector2 LockOnDirection(Vector2 currentDirection, TeamPlayer teamPlayer, float checkRadius = 3f) {
		return LockOnDirection(currentDirection, teamPlayer, groundLevel.transform, contactFilter2D, bulletCollider.bounds.size.x, checkRadius);
	}
	public static Vector2 LockOnDirection(Vector2 currentDirection,  TeamPlayer teamPlayer, Transform sourceTransform, ContactFilter2D sourceContactFilter, float collisionCheckRadius, float checkRadius = 3f) {
		// Returns the unchanged direction when there is no team or no enemies, so a bullet without
		// a possessor keeps flying straight.
		if (!teamPlayer || !teamPlayer.currentTeam || teamPlayer.currentTeam.enemies.Count == 0) { return currentDirection; }

		Transform source = sourceTransform;
		// The cast sweeps the full distance along the current direction, so only enemies roughly
		// ahead of the source are considered, in the order the physics query returns them.
		RaycastHit2D[] possibleTargets = Physics2D.CircleCastAll(source.position, checkRadius, currentDirection, Mathf.Infinity, (int)sourceContactFilter.layerMask);
		foreach (RaycastHit2D target in possibleTargets) {
			if (target.rigidbody && teamPlayer.currentTeam.enemies.Contains(target.rigidbody.gameObject)) {
				//Test if line-of-sight is mostly clear to prevent flying through blocked areas
				RaycastHit2D hitCheck = Physics2D.CircleCast(source.position, collisionCheckRadius, currentDirection, Vector2.Distance(source.position,  target.rigidbody.position), (int)sourceContactFilter.layerMask);
				// The first enemy whose path is blocked by another body ends the search, and the
				// bullet keeps its current direction.
				if (hitCheck && hitCheck.rigidbody != target.rigidbody) { break; }

				Vector2 targetDirection = target.rigidbody.position - (Vector2)source.localPosition;
				return Extensible.DirectionTowards(source.position, targetDirection);
			}
		}

		return currentDirection;
	}

	private void CheckCollision() {
		RaycastHit2D[] hits = new RaycastHit2D[10];
		// The sweep length is one frame of travel, so a hit is found before the body moves into
		// it. At most ten hits are collected; empty slots fail the check below.
		bulletCollider.Cast(direction, contactFilter2D, hits, rb.velocity.magnitude * Time.deltaTime);

		foreach (RaycastHit2D hit in hits) {
			if (hit && HitBoxCheck(hit.collider)) {
				// While still inside the safety distance, hits on the gun's own body are skipped
				// so the shot cannot strike its shooter.
				if (!avoidCreator || !hit.rigidbody || hit.rigidbody.gameObject != gunInstanciator.gameObject) {
					BulletHit(hit.collider, hit.normal);
				}
			}
		}
	}

	/// <summary>
	/// Resets the speed of the projectile to its initial value.
	/// </summary>
	public void ResetSpeed() {
		speed = initSpeed;
	}

	#region Screen OutOfBounds
	private void OnEnable() {
		screenProperties.ExitScreen += ExitScreen;
	}
	private void OnDisable() {
		screenProperties.ExitScreen -= ExitScreen;
	}

	private void ExitScreen() {
		// Leaving the screen again restarts the countdown rather than starting a second one.
		if (OutsideScreenCoroutine != null) { StopCoroutine(OutsideScreenCoroutine); }
		OutsideScreenCoroutine = OutsideScreenDeath(lifeOutsideScreen);
		StartCoroutine(OutsideScreenCoroutine);
	}

	private IEnumerator OutsideScreenCoroutine;
	private IEnumerator OutsideScreenDeath(float timeTillDeath) {
		yield return new WaitForSeconds(timeTillDeath);
		OutsideScreenCoroutine = null;

		//Recheck if inside
		if (!screenProperties.inScreen) { DestroyBullet(); }
	}
	#endregion

	private void OnDestroy() {
		gunInstanciator.activeBullets.Remove(this);
		health.onDeath.RemoveListener(Death);
	}

	//Collision detection
	private void OnCollisionEnter2D(Collision2D collision) {
		if (HitBoxCheck(collision.collider)) {
			BulletHit(collision.collider, collision.GetContact(0).normal);
		}
	}

	/// <summary>
	/// Destroys the bullet.
	/// </summary>
	public void DestroyBullet() {
		health.Die();
	}

	private void OnDeath() {
		audioSenderScript.PlaySound(bulletDestroySFX, 0f);
		gunInstanciator.activeBullets.Remove(this);
		Instantiate(crashParticle, transform.position, Quaternion.identity);
		// The listener is removed here and in OnDestroy; removing it a second time has no effect.
		health.onDeath.RemoveListener(Death);
	}

	public void BulletHit(Collider2D col, Vector2 hitPoint) {
		// After a hit, further hits are ignored until the next physics step, so one contact
		// reported by both the cast and the collision callback deals damage only once.
		if (!canHit) { return; }
		CollisionActionableBehaviour behaviour = col.attachedRigidbody ? col.attachedRigidbody.GetComponentInChildren<CollisionActionableBehaviour>() : null;
		if (behaviour != null) { behaviour.Simulate(bulletCollider, rb.velocity); }

		//Projectile damage check
		Entity otherEntity = col.attachedRigidbody ? col.attachedRigidbody.GetComponent<Entity>() : null;
		//Causes damage to entity if has health component
		if (otherEntity is Entity entity) {
			if (entity.ignoreProjectileCollision) { return; }
			if (entity is Health health2) {
				if (!health2.ignoreProjectileDamage) {
					// Damage grows with the speed boost. For example, with damage 1 and speed at
					// 2.5 times the starting speed, 1 × floor(2.5) = 2. The result is never below
					// the base damage and never above four times it.
					int possessPower = Mathf.Clamp(damage * Mathf.FloorToInt(speed / initSpeed), damage, damage * 4);
					health2.Damage(possessPower, damageTypes);
				}
			}
		}

		StartCoroutine(BulletHitCooldown(0.1f));
		audioSenderScript.PlaySound(bulletPingSFX, 0f);
		Instantiate(crashParticle, transform.position, Quaternion.identity);

		//Die if Entity was hit with dieOnEntityHit, else take normal damage
		if (dieOnEntityHit && otherEntity) {
			DestroyBullet();
		} else {
			// Bullets that survive a hit lose one health per hit, so their Health limits how many
			// bounces they get.
			health.Damage(1);
		}

		//Projectile reflecton
		if (lastPossessorTeam)
			bulletDirection = LockOnDirection(Vector2.Reflect(direction, hitPoint), lastPossessorTeam);
		else
			bulletDirection = Vector2.Reflect(direction, hitPoint);
	}

	bool HitBoxCheck(Collider2D col) {
		Hitbox hurtBox = col.attachedRigidbody ? col.attachedRigidbody.GetComponentInChildren<Hitbox>() : null;
		// A body with a dedicated hitbox is only hit through that collider. Its other colliders
		// stop colliding with this bullet for good.
		if (hurtBox && col != hurtBox.collider) {
			Physics2D.IgnoreCollision(col, bulletCollider);
			return false;
		}
		return true;
	}

	IEnumerator BulletHitCooldown(float time) {
		canHit = false;
		yield return new WaitForFixedUpdate();
		canHit = true;
	}
}
