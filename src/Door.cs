using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider2D))]
public class Door : ActionableBehaviour
{
	public Collider2D collider;
	Animator animator;
	public bool defaultState;
	public int signalStrengthRequired = 1;
	//current signal being received
	public int receiveSignal;
	public bool usingReceiveSignal;

	/// <summary>
	/// True if the door is moved to the opposite of the default state.
	/// Ex: If default state false, open would be true. If default state true, Open would be false
	/// </summary>
	public bool open { get; protected set; }
	public override bool isActive { get { return open; } }

	public UnityEvent onDoorOpen;
	public UnityEvent onDoorClose;

	protected void Awake()
	{
		if (!collider) collider = GetComponent<Collider2D>();

		animator = GetComponent<Animator>();
	}

	protected void Start()
	{
		open = defaultState;

		Init();
	}

	protected virtual void Init()
	{
		// The collider is solid only while closed.
		collider.enabled = !open;

		if (animator)
		{
			Extensible.CheckSetBool(animator, "IsTriggered", open);
			// Initial state is set with PlayEffects off, so Effect plays no sound or shake at
			// start.
			Extensible.CheckSetBool(animator, "PlayEffects", false);
		}
	}

	public void LateUpdate()
	{
		// Without enough signal, the door reverts only if signals drove it, so a Toggle or SetDoor
		// call is not undone.
		if (receiveSignal >= signalStrengthRequired)
		{
			SetDoor(!defaultState);
		}
		else if (usingReceiveSignal)
		{
			usingReceiveSignal = false;
			SetDoor(defaultState);
		}

		receiveSignal = 0;
	}
	public void AddSignal()
	{
		receiveSignal++;
		usingReceiveSignal = true;
	}

	public void Toggle()
	{
		SetDoor(!open);
	}
	public virtual void SetDoor(bool isOpen)
	{
		SetDoor(isOpen, true);
	}
	public virtual void SetDoor(bool isOpen, bool invokeEvents)
	{
		// Same state is a no-op, so events fire only on a real change.
		if (isOpen == open) return;

		collider.enabled = !isOpen;

		if (animator)
		{
			Extensible.CheckSetBool(animator, "IsTriggered", isOpen);
			Extensible.CheckSetBool(animator, "PlayEffects", invokeEvents);
		}

		open = isOpen;

		if (invokeEvents)
		{
			if (isOpen)
				onDoorOpen?.Invoke();
			else
				onDoorClose?.Invoke();
		}
	}
}
