// The start: does the engine's part only. It builds a small scene from the game's own components,
// aims the player at an enemy turret and holds the fire button through the stand-in mouse, then runs
// frames and prints each shot, hit, health change and death.
using System;
using Cinemachine;
using FenriVex.Teams;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Main sets every field before the first Engine.Step. Outside a frame the Engine only queues new
/// components and wakes them at the start of the next Step, so all of these settings are in place
/// before any Awake or OnEnable runs.
/// </summary>
static class Program {
	/// <summary>
	/// 1/50 s is 0.02 s, the same as Time.fixedDeltaTime's default, so every Step runs exactly one
	/// FixedUpdate and one physics step.
	/// </summary>
	const float FrameTime = 1f / 50f;

	static void Main() {
		// Clears objects, time, input devices and PlayerPrefs, so the run starts at frame 0 with
		// Time.time at 0; the printed timestamps count from there.
		Engine.Reset();

		GameObject manager = new GameObject("GameManager");
		manager.AddComponent<GM_ClassUpdater>();
		PossessTracker tracker = manager.AddComponent<PossessTracker>();
		manager.AddComponent<RoomProperties>();
		manager.AddComponent<CutsceneManager>();
		manager.AddComponent<CameraProperties>();

		// The MainCamera tag lets Camera.main find this camera when the turret is projected onto
		// the screen below.
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<CinemachineBrain>();
		GameObject shakeOffset = Child("Shake", camera);
		shakeOffset.AddComponent<CameraShake>();

		// Each team lists the other as an opponent, so the relation is set on both sides.
		Team heroes = ScriptableObject.CreateInstance<Team>();
		Team villains = ScriptableObject.CreateInstance<Team>();
		heroes.opponents.Add(villains);
		villains.opponents.Add(heroes);

		GameObject rooms = new GameObject("Rooms") { tag = "RoomRoot" };
		GameObject roomObject = Child("Room_1", rooms);
		GameObject objects = Child("Objects", roomObject);
		RoomManager room = roomObject.AddComponent<RoomManager>();
		room.roomObjectFolder = objects;
		room.roomObjectIndependentFolder = Child("Independent", roomObject);
		room.camera = Child("Room Camera", roomObject).AddComponent<CinemachineVirtualCamera>();
		room.isStartingRoom = true;

		// The bullet is built and made a prefab first, so it never wakes or ticks and both guns
		// clone the same template.
		Bullet bullet = BulletPrefab();

		GameObject player = Body("Player", objects, new Vector2(-4, 0), heroes, 6);
		player.tag = "Player";
		DuoController playerControls = player.AddComponent<DuoController>();
		playerControls.startAsPlayer = true;
		tracker.rootPossessor = player.AddComponent<Possessor>();
		player.AddComponent<PossessBody>();
		Gun playerGun = AddGun(player, bullet, 0.4f);

		// The turret sits at x 4, on the same line as the player at x -4, and starts with 3 health
		// against the player's 6.
		GameObject turret = Body("Turret", objects, new Vector2(4, 0), villains, 3);
		AimAndShooter shooter = turret.AddComponent<AimAndShooter>();
		shooter.angle = 180;
		shooter.coolDown = 1.5f;
		shooter.onRepeat = true;
		turret.AddComponent<DuoController>();
		Gun turretGun = AddGun(turret, bullet, 1.5f);

		// The listeners go on before the first Step, so no shot, hit or death in the first frame
		// is missed.
		Report(player.GetComponent<Health>(), playerGun);
		Report(turret.GetComponent<Health>(), turretGun);

		// The player aims with the mouse on the turret and holds the left button.
		Engine.Step(FrameTime);
		Vector3 turretOnScreen = Camera.main.WorldToScreenPoint(turret.transform.position);
		Mouse.current.position.Set(new Vector2(turretOnScreen.x, turretOnScreen.y));
		Mouse.current.leftButton.Press();
		Console.WriteLine("Player aims at the turret and holds the fire button.");

		// Runs at most 250 frames, which is 5 seconds of game time, and stops as soon as turret
		// tests false, as a destroyed GameObject does.
		for (int frame = 0; frame < 250 && turret; frame++) Engine.Step(FrameTime);
		// The release is also queued, which is why one more frame runs before the result is
		// printed.
		Mouse.current.leftButton.Release();
		Engine.Step(FrameTime);
		Console.WriteLine(turret ? "The turret is still standing." : "The turret is destroyed.");
		// The exit code is 0 when the turret was destroyed and 1 when it still stands.
		Environment.Exit(turret ? 1 : 0);
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	/// <summary>
	/// Gives a fighter its shared parts: a physics body, a box collider, a team and a Health that
	/// starts full and is set to destroy its object on death.
	/// </summary>
	static GameObject Body(string name, GameObject folder, Vector2 position, Team team, int health) {
		GameObject body = Child(name, folder);
		body.transform.position = position;
		body.AddComponent<Rigidbody2D>();
		body.AddComponent<BoxCollider2D>();
		body.AddComponent<TeamPlayer>().currentTeam = team;
		Health life = body.AddComponent<Health>();
		// The chained assignment gives health and maxHealth one value, so each body starts at full
		// health.
		life.maxHealth = life.health = health;
		life.destroyOnDeath = true;
		return body;
	}

	static Gun AddGun(GameObject body, Bullet bullet, float cooldown) {
		Gun gun = body.AddComponent<Gun>();
		gun.bullet = bullet;
		// Both cooldown fields get one value: 0.4 for the player and 1.5 for the turret.
		gun.ai_cooldownTime = gun.possessed_cooldownTime = cooldown;
		gun.aimAxisMapped = ScriptableObject.CreateInstance<PC_AM_Aim>();
		gun.actionButtonMapped = ScriptableObject.CreateInstance<PC_BM_TriggerAction>();
		return gun;
	}

	/// <summary>A bullet as the game's prefab holds it: kinematic body, health, ground collider and sprite.</summary>
	static Bullet BulletPrefab() {
		// The spark becomes a prefab before the bullet refers to it as crashParticle, so it also
		// stays an inert template.
		GameObject spark = new GameObject("Spark");
		spark.AddComponent<ParticleSystem>().duration = 0.2f;
		spark.AddComponent<AutoDestructParticleSystem>();
		Engine.MakePrefab(spark);

		GameObject shot = new GameObject("Bullet");
		shot.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		Bullet bullet = shot.AddComponent<Bullet>();
		bullet.speed = 10;
		bullet.lifespan = 3;
		bullet.GetComponent<Health>().destroyOnDeath = true;
		bullet.crashParticle = spark;
		bullet.groundLevel = Child("Ground", shot);
		bullet.groundLevel.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		bullet.bulletSprite = Child("Sprite", shot).AddComponent<SpriteRenderer>();
		// MakePrefab walks the tree as it stands, so it has to come after the Ground and Sprite
		// children are added. It takes the whole tree out of the scene and off the wake queue.
		Engine.MakePrefab(shot);
		return bullet;
	}

	static void Report(Health health, Gun gun) {
		// The name is read once here, so the printed lines keep it even after the object is
		// destroyed.
		string name = health.name;
		// Each line starts with Time.time, right-aligned to five characters with two decimals, as
		// in " 0.50s  Player shoots".
		gun.OnShoot.AddListener(() => Console.WriteLine($"{Time.time,5:0.00}s  {name} shoots"));
		// health.health is read when the damage event fires, so the line shows the value at that
		// moment.
		health.OnDamage += (sender, args) => Console.WriteLine($"{Time.time,5:0.00}s  {name} is hit, health {health.health}/{health.maxHealth}");
		health.onDeath.AddListener(() => Console.WriteLine($"{Time.time,5:0.00}s  {name} dies"));
	}
}
