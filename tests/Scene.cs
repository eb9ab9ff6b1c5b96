using Cinemachine;
using FenriVex.Teams;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and fresh game statics per test, and builders for the parts
/// of the game's scenes the jobs share.
/// </summary>
public abstract class SceneTest {
	protected GameObject manager, roomObjects;
	protected PossessTracker tracker;
	protected RoomManager room;
	protected Team heroes, villains;

	protected SceneTest() {
		Engine.Reset();
		DuoController.universalPause = false;
		PauseMenu.isPaused = false;
		AudioSender.SendSound = null;
		RoomManager.startingRoom = null;
		RoomProperties.currentRoom = null;
		PossessTracker.currentTarget = null;
		DialogueSpeaker.activeSpeakers.Clear();
		DialogueSpeaker.closestSpeakerToPlayer = null;
		DialogueManager.activeSpeaker = null;
		DialogueManager.dialogueRunner = null;
		typeof(ControlSchemeReader).GetProperty("isController").SetValue(null, false);
		Random.InitState(1);
	}

	protected static void Frames(int count, float deltaTime = 0.02f) {
		for (int i = 0; i < count; i++) Engine.Step(deltaTime);
	}

	protected static void Seconds(float seconds) => Frames(Mathf.CeilToInt(seconds / 0.02f));

	protected static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// The game manager, a main camera with a brain, the two teams and a RoomRoot holding Room_1,
	/// the starting room. The root possessor is the caller's to add (see Player).
	/// </summary>
	protected void World() {
		manager = Make("GameManager");
		manager.AddComponent<GM_ClassUpdater>();
		tracker = manager.AddComponent<PossessTracker>();
		manager.AddComponent<RoomProperties>();
		manager.AddComponent<CutsceneManager>();
		manager.AddComponent<CameraProperties>();

		GameObject camera = Make("Main Camera", null, 0, 0);
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		camera.AddComponent<CinemachineBrain>();

		heroes = ScriptableObject.CreateInstance<Team>();
		villains = ScriptableObject.CreateInstance<Team>();
		heroes.opponents.Add(villains);
		villains.opponents.Add(heroes);

		GameObject root = Make("Rooms");
		root.tag = "RoomRoot";
		room = Room(root, "Room_1");
		room.isStartingRoom = true;
		roomObjects = room.roomObjectFolder;
	}

	protected static RoomManager Room(GameObject root, string name) {
		GameObject roomObject = Make(name, root);
		RoomManager manager = roomObject.AddComponent<RoomManager>();
		manager.roomObjectFolder = Make("Objects", roomObject);
		manager.roomObjectIndependentFolder = Make("Independent", roomObject);
		manager.camera = Make("Camera", roomObject).AddComponent<CinemachineVirtualCamera>();
		return manager;
	}

	/// <summary>A body with physics, a team and health in a folder.</summary>
	protected static GameObject Body(string name, GameObject folder, Team team, int health, float x = 0, float y = 0) {
		GameObject body = Make(name, folder, x, y);
		body.AddComponent<Rigidbody2D>();
		body.AddComponent<BoxCollider2D>();
		body.AddComponent<TeamPlayer>().currentTeam = team;
		Health life = body.AddComponent<Health>();
		life.maxHealth = life.health = health;
		return body;
	}

	/// <summary>The player's body in the starting room, under player control, as the root possessor.</summary>
	protected GameObject Player(float x = 0, float y = 0) {
		GameObject player = Body("Player", roomObjects, heroes, 6, x, y);
		player.tag = "Player";
		player.GetComponent<Health>().travelsRooms = true;
		player.AddComponent<DuoController>().startAsPlayer = true;
		tracker.rootPossessor = player.AddComponent<Possessor>();
		player.AddComponent<PossessBody>();
		return player;
	}

	protected static Gun AddGun(GameObject body, Bullet bullet, float cooldown = 0.5f) {
		Gun gun = body.AddComponent<Gun>();
		gun.bullet = bullet;
		gun.ai_cooldownTime = gun.possessed_cooldownTime = cooldown;
		gun.aimAxisMapped = ScriptableObject.CreateInstance<PC_AM_Aim>();
		gun.actionButtonMapped = ScriptableObject.CreateInstance<PC_BM_TriggerAction>();
		return gun;
	}

	/// <summary>
	/// A bullet prefab as the game builds it: kinematic body, health, a ground collider on layer 8 (which
	/// does not collide with itself, as bullets don't) and a sprite. With possessable it carries
	/// the possession parts, steered by Boost (SubAction).
	/// </summary>
	protected static Bullet BulletPrefab(float speed = 10, bool possessable = false) {
		GameObject spark = Make("Spark");
		spark.AddComponent<ParticleSystem>().duration = 0.1f;
		spark.AddComponent<AutoDestructParticleSystem>();
		Engine.MakePrefab(spark);

		GameObject shot = Make("Bullet");
		shot.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		shot.AddComponent<Health>().destroyOnDeath = true;
		if (possessable) {
			shot.AddComponent<DuoController>();
			shot.AddComponent<PossessBody>().allowPossessByInstanciator = true;
		}
		Bullet bullet = shot.AddComponent<Bullet>();
		bullet.speed = speed;
		bullet.crashParticle = spark;
		bullet.groundLevel = Make("Ground", shot);
		bullet.groundLevel.layer = 8;
		bullet.groundLevel.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		bullet.bulletSprite = Make("Sprite", shot).AddComponent<SpriteRenderer>();
		if (possessable) {
			shot.AddComponent<BulletPossess_ChangeDirection>().actionButtonMapped = ScriptableObject.CreateInstance<PC_BM_SubAction>();
		}
		Physics2D.IgnoreLayerCollision(8, 8);
		Engine.MakePrefab(shot);
		return bullet;
	}
}
