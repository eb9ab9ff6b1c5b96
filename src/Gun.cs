using System.Collections.Generic;
using System.Linq;
using FenriVex.Libraries;
using FenriVex.Teams;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Bullet instanciator class.
/// </summary>
public class Gun : DirectionalBehaviour {
	Vector2 dir = Vector2.right;

	/// <summary>
	/// The bullet instanciated by the gun.
	/// </summary>
	public Bullet bullet;
	/// <summary>
	/// The time that needs to pass before the gun can shoot again.
	/// </summary>
	public float ai_cooldownTime = 1.25f;
	public float possessed_cooldownTime = 1.25f;
	/// <summary>
	/// The transform where the bullet wil spawn at.
	/// </summary>
	public Transform sourceTransform;
	/// <summary>
	/// A list of active bullets fired from the gun.
	/// </summary>
	[HideInInspector] public List<Bullet> activeBullets = new List<Bullet>();

	/// <summary>
	/// The input buttons that fires the gun.
	/// </summary>
	public PC_AxisMapping aimAxisMapped;
	public PC_ButtonMapping actionButtonMapped;
	private CooldownTimer gunCooldown;

	public override bool isActive => direction != Vector2.zero;

	Vector2 controllerDir => UMath.ClampAxis(aimAxisMapped.ReadValue(controller));
	public override Vector2 direction {
		get {
			// With holdRotation on, a released stick keeps the last aim direction. Otherwise a
			// zero stick makes direction zero and prevents firing.
			if (!holdRotation || controllerDir != Vector2.zero) {
				dir = controllerDir;
			}

			return dir;
		}
	}

	public bool ai_oneBulletAtATime;
	public bool possessed_oneBulletAtATime;
	private Bullet lastBullet;

	public DuoController controller;
	public Animator animator;

	public float recoilAmount;
	public Rigidbody2D recoilRigidbody;

	public ParticleSystem muzzleFlash;
	public Targeter targeter;
	private float centerMassAdjustment;

	[HideInInspector] public PossessBody possessBody;
	private Possessor possessor;
	private bool canTransferPossession = false;
	public PAction actionButton { get { return actionButtonMapped.GetAction(controller); } }

	private TeamPlayer teamPlayer;
	public bool destroyBulletOnTeamChange;

	public bool pauseDuringDialogue = true;
	public bool holdRotation;

	//Unity Event
	public UnityEvent OnShoot;

	//Access
	public bool oneBulletAtATime {
		get {
			if (!possessBody || !possessBody.isActive) {
				return ai_oneBulletAtATime;
			} else {
				return possessed_oneBulletAtATime;
			}
		}
	}
	public float bulletHeight { get; protected set; }

	/// <summary>
	/// Sets up default componenets and prefab references.
	/// </summary>
	void Awake() {
		if (!controller) { controller = GetComponent<DuoController>(); }
		if (!animator) { animator = GetComponent<Animator>(); }
		if (!sourceTransform) { sourceTransform = transform; }
		if (!recoilRigidbody) { recoilRigidbody = GetComponent<Rigidbody2D>(); }
		if (!targeter) { targeter = GetComponent<Targeter>(); }
		teamPlayer = GetComponent<TeamPlayer>();

		possessBody = GetComponent<PossessBody>();
		possessor = GetComponent<Possessor>();
		if (possessBody && possessor) { canTransferPossession = true; }
		gunCooldown = new CooldownTimer();
	}

	protected void OnEnable() {
		actionButton.During += Shoot;
		if (teamPlayer && destroyBulletOnTeamChange) {
			teamPlayer.OnTeamChange += DestroyBullets;
		}
		SingletonBehaviour<RoomProperties>.Instance.ExitRoom += RoomReset;
	}

	protected void OnDisable() {
		actionButton.During -= Shoot;
		if (teamPlayer) {
			teamPlayer.OnTeamChange -= DestroyBullets;
		}
		SingletonBehaviour<RoomProperties>.Instance.ExitRoom -= RoomReset;
	}

	private void RoomReset(RoomManager room) {
		if (room == RoomManager.GetCurrentRoom(gameObject)) {
			DestroyBullets();
		}
	}

	private void Start() {
		// This is the vertical offset from the muzzle down to the gun's base. Bullets use it to
		// place their ground collider at the shooter's floor level.
		bulletHeight = transform.position.y - sourceTransform.transform.position.y;
	}

	/// <summary>
	/// Destroys all active bullets from the gun.
	/// </summary>
	void DestroyBullets() {
		// The loop runs backwards because each DestroyBullet removes the bullet from this list.
		for (int i = activeBullets.Count - 1; i >= 0; i--) {
			activeBullets[i].DestroyBullet();
		}
	}

	/// <summary>
	/// Spawns a bullet using the set attributes on the gun.
	/// </summary>
	void Shoot() {
		// lastBullet becomes false once the destroyed bullet is gone, which frees the gun to fire
		// again.
		if (oneBulletAtATime && lastBullet) { return; }
		if (pauseDuringDialogue && SingletonBehaviour<CutsceneManager>.Instance.cutsceneActive) { return; }

		if (!gunCooldown.isCooldown && direction != Vector2.zero) {
			//Animator effects
			if (animator) animator.CheckSetTrigger("TriggerAttack");

			//Recoil effects
			if (recoilAmount > 0 && recoilRigidbody) { recoilRigidbody.AddForce(-direction * recoilAmount, ForceMode2D.Impulse); }
			if (muzzleFlash) { muzzleFlash.Play(); }

			lastBullet = Instantiate(bullet, sourceTransform.position, Quaternion.identity);
			lastBullet.gunInstanciator = this;

			if (possessBody && possessBody.isActive)
				lastBullet.bulletDirection = lastBullet.LockOnDirection(direction, possessBody.teamPlayer);
			else
				lastBullet.bulletDirection = direction;

			//Possessor on fired bullet switch
			PossessBody bulletPossessBody = lastBullet.GetComponent<PossessBody>();
			// When the possessed shooter fires a bullet that allows it, control moves into the
			// bullet instead of handing the bullet to AI targeting.
			if (canTransferPossession && possessBody.isActive && bulletPossessBody && bulletPossessBody.allowPossessByInstanciator) {
                possessor.RequestPossession(bulletPossessBody);
			} else if (targeter) {//Run Target tracking as normal
				SimpleAI ai;
				if ((ai = lastBullet.GetComponent<SimpleAI>()))
					ai.softTarget = targeter.Target.transform;
			}

			activeBullets.Add(lastBullet);

			if (possessBody && possessBody.isActive) {
				gunCooldown.SetCooldown(possessed_cooldownTime);
			} else {
				gunCooldown.SetCooldown(ai_cooldownTime);
			}

			OnShoot?.Invoke();
		}
	}
}
