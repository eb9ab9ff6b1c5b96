/*
 * Steers a rocket bullet from the controller and boosts it while the action button is held. Each
 * frame Update turns the heading toward the stick and writes it to the Bullet, which builds its
 * velocity from it. Start copies the heading the gun gave the bullet at spawn.
 */
using FenriVex.Libraries;
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class RocketDirector : DirectionalBehaviour {
	Vector2 currDirection = Vector2.right;
	private Vector2 _homingDirection;

	public float speedBoostMultiplier = 3f;
	public PC_ButtonMapping actionButtonMapped;
	[Range(0, 1)]
    public float turnSpeed = 0.05f;
	public DuoController controller;
	private Bullet bullet;
	private float defaultTurnSpeed;
	public override Vector2 direction => currDirection;
	public PAction actionButton => actionButtonMapped.GetAction(controller);
	private bool isBoosted;
	public override bool isActive { get { return direction != Vector2.zero; } }

	/// <summary>
	/// Ran when the script is enabled for the first time.
	/// </summary>
	protected void Start() {
		bullet = GetComponent<Bullet>();
		currDirection = bullet.direction;
		if (!controller) { controller = GetComponent<DuoController>(); }
		defaultTurnSpeed = turnSpeed;
    }
	
	void Update() {
		Steering(controller.GetEitherDirection(false));
		if (direction != Vector2.zero) { bullet.bulletDirection = direction; }
		if (actionButton.isPressed) {
			// Speed is rebuilt from initSpeed every frame, so other changes to bullet.speed last
			// one frame. Boosting also halves the turn rate.
			bullet.speed = bullet.initSpeed * speedBoostMultiplier;
			turnSpeed = defaultTurnSpeed * 0.5f;
		} else {
			bullet.speed = bullet.initSpeed;
			turnSpeed = defaultTurnSpeed;
		}
	}

	/// <summary>
	/// Steers the bullet
	/// </summary>
	Vector2 Steering(Vector2 input) {
		if (input == Vector2.zero) {
			return currDirection;
		} else {
			float toAngle = Extensible.ToDeg(input);
			// turnSpeed is a per-frame fraction: at 0.05, a heading of 0° and an input of 90° give
			// 4.5°.
			float currAngle = Mathf.LerpAngle(Extensible.ToDeg(currDirection), toAngle, turnSpeed);
			return currDirection = UMath.DegreeToVector2(currAngle);
		}
	}
}
