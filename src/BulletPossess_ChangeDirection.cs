/*
 * Lets the player redirect a possessed bullet. Pressing the action button while a direction is
 * read ends possession, and the exit handler then aims the bullet along that direction, locked
 * onto an enemy of the possessor's team if one is in line, refills its health and scales its
 * speed. The direction is read from the controller whenever it is asked for.
 */
using FenriVex.Libraries;
using UnityEngine;

//Direction change on Bullet when possessed
[RequireComponent(typeof(DuoController))]
[RequireComponent(typeof(PossessBody))]
[RequireComponent(typeof(Bullet))]

public class BulletPossess_ChangeDirection : DirectionalBehaviour {
	DuoController controller;
	PossessBody possessBody;
	Bullet bullet;
	public PC_ButtonMapping actionButtonMapped;

	public ParticleSystem directionBurst;
	public float timeMultiplier = 1f;
	private float previousTime = 1f;

	public float speedModifier = 1.25f;

	public bool holdDirection = true;
	/// <summary>
	/// Last direction read. GetDir overwrites it on every read unless holdDirection keeps the
	/// previous value while the stick is at rest.
	/// </summary>
	Vector2 dir = Vector2.zero;

	public override bool isActive => direction != Vector2.zero;
	public override Vector2 direction => GetDir();

	public PAction actionButton { get { return actionButtonMapped.GetAction(controller); } }

	void Awake() {
		controller = GetComponent<DuoController>();
		possessBody = GetComponent<PossessBody>();
		bullet = GetComponent<Bullet>();
	}

	protected void OnEnable() {
		actionButton.Enter += ChangeDir;
		possessBody.ExitPossession += ExitPossession;
	}

	protected void OnDisable() {
		actionButton.Enter -= ChangeDir;
		possessBody.ExitPossession -= ExitPossession;
	}

	Vector2 GetDir() {
		Vector2 controllerDir = controller.GetEitherDirection(false);

		if (holdDirection && controllerDir == Vector2.zero) {
			return dir;
		} else {
			dir = controllerDir;
			return dir;
		}
	}

	void Possessed(Possessor possessor) {
		previousTime = Time.timeScale;
		Time.timeScale = timeMultiplier;
	}

	void ExitPossession(Possessor possessor) {
		ChangeDir(false);
		// Cleared after the change, so isActive is false once possession has ended.
		dir = Vector2.zero;
	}

	private void ChangeDir() {
		ChangeDir(true);
	}
	private void ChangeDir(bool exit) {
		if (direction != Vector2.zero) {
			// Exit raises ExitPossession, whose handler applies the change once.
			if (exit) { possessBody.Exit(); return; }
			if (directionBurst) { directionBurst.Play(); }

			bullet.bulletDirection = bullet.LockOnDirection(direction, possessBody.teamPlayer);
			bullet.health.MaxHeal();
			// Compounds with each redirect: with the default 1.25 and a speed of 5, it becomes
			// 6.25, then 7.8125.
			bullet.speed *= speedModifier;
		}
	}
}
