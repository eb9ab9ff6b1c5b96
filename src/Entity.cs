using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class Entity : MonoBehaviour
{
	private bool isDead = false;
	public bool destroyOnDeath = false;
	public bool travelsRooms;
	public bool destroyOnRoomExit;
	public bool respawnWithRoomReset = true;
	public bool remainOnResetIfRoomCompleted;
	/// <summary>
	/// can this entity pickup powerups
	/// </summary>
	public bool canPickupPowerups = true;
	public bool resetSpawnOnRoomComplete = true;
	[HideInInspector]
	public Vector2 spawnPoint;
	public RoomManager room { get; private set; }
	public bool useRoomCompletedSpawn;
	public UnityEvent onRespawn;
	public UnityEvent onDeath;
	public SenderAction death;
	public bool ignoreProjectileCollision;

	public delegate void SenderAction(Entity sender);

	protected void Awake()
	{
		// Captured before OnEnable, which moves the entity to this point.
		spawnPoint = transform.position;
	}
	protected void OnEnable()
	{
		// Every enable snaps to spawnPoint. Respawn then moves again to its own position.
		Extensible.GoTo(transform, spawnPoint, true);

		// OnDisable unwired the room's events and RoomSetup rewires only on a room change, so
		// they are wired here once (unwired first, in case RoomSetup ran while disabled).
		SetRoomEvents(room, false);
		SetRoomEvents(room, true);
		RoomSetup();
	}
	protected void OnDisable()
	{
		SetRoomEvents(room, false);
	}


	private void RoomSetup()
	{
		RoomSetup(RoomManager.GetCurrentRoom(gameObject));
		// Room-travelling entities fall back to the starting room when inside none.
		if (!room && travelsRooms)
		{
			RoomSetup(RoomManager.startingRoom);
		}
	}

	/// <summary>
	/// Setup the new room if valid (not null)
	/// </summary>
	/// <param name="newRoom"></param>
	public void RoomSetup(RoomManager newRoom)
	{
		if (newRoom)
		{
			// Events are rewired only on an actual room change, so handlers are never added twice.
			if (!room || room != newRoom)
			{
				//remove events on old room
				SetRoomEvents(room, false);
				//set events on new room
				SetRoomEvents(newRoom, true);

				//remember new room
				room = newRoom;
			}
		}
	}
	private void SetRoomEvents(RoomManager _room, bool active = true)
	{
		if (!_room) return;

		//Add or Remove event methods
		if (active)
		{
			_room.Enter += EnterRoom;
			_room.Exit += ExitRoom;
			_room.Complete += CompleteRoom;
		}
		else
		{
			_room.Enter -= EnterRoom;
			_room.Exit -= ExitRoom;
			_room.Complete -= CompleteRoom;
		}
	}
	protected virtual void CompleteRoom()
	{
		// Room completion turns the current position into the new spawn point.
		if (resetSpawnOnRoomComplete)
			spawnPoint = transform.position;
	}
	protected virtual void ExitRoom()
	{
		if (destroyOnRoomExit) Destroy(gameObject);
	}
	protected virtual void EnterRoom()
	{
		RoomSetup();
	}

	RoomManager GetCurrentRoom()
	{
		RoomManager room = RoomManager.GetCurrentRoom(gameObject);
		if (travelsRooms && !room)
			room = RoomProperties.firstRoom;
		return room;
	}

	public void Respawn(bool forceRespawn = false)
	{
		Respawn(spawnPoint, forceRespawn);
	}
	public virtual void Respawn(Vector2 position, bool forceRespawn = false)
	{
		// An active entity is left alone unless forced. Forcing kills it first, firing death
		// events.
		if (gameObject.activeSelf)
		{
			if (!forceRespawn) return;
			Die();
		}


		// A completed room's spawn overrides the given position.
		if (useRoomCompletedSpawn && RoomProperties.currentRoom.roomComplete && RoomProperties.currentRoom.roomCompleteSpawn)
		{
			position = RoomProperties.currentRoom.roomCompleteSpawn.position;
		}


		gameObject.SetActive(true);
		isDead = false;
		Extensible.GoTo(transform, position, true);

		onRespawn?.Invoke();
	}
	public void Die()
	{
		// Guards against repeated deaths. Events fire before the object is destroyed or disabled.
		if (isDead) return;

		isDead = true;

		onDeath?.Invoke();
		death?.Invoke(this);

		if (destroyOnDeath) {
			Destroy(gameObject);
		}
		else {
			gameObject.SetActive(false);
		}
	}
}
