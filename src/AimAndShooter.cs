/*
 * Drives an AI controller's aiming and firing from an angle. Each frame it writes the
 * angle-derived direction to the inherited controller's Aim and, when repeating, presses the
 * trigger. A coroutine-driven cooldown gates every shot, and enabling the component starts either
 * the start delay or a full cooldown, unless prewarm is set. When the current, still incomplete
 * room resets, the direction goes back to the one read in Awake. When possession ends, the
 * direction is taken from another directional behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AimAndShooter : AIPControllerHolder
{
    public float coolDown = 1f;

    [Range(0, 360f)]
    public float angle;

    Vector2 initDir = Vector2.zero;
    public Vector2 direction
    {
        // The angle is the stored state and direction is derived from it. The setter ignores a
        // zero vector, so a zero input keeps the last angle.
        get => UMath.DegreeToVector2(angle);
        set
        {
            if(value != Vector2.zero)
                angle = value.ToDeg();
        }
    }

    public bool onRepeat;
    bool isCooldown;
    public bool prewarm;
    public DirectionalBehaviour grabDirectionOnReEnable;
    public Targeter repeatOnlyWithinProximity;
    public float startDelay;

    PossessBody possessBody;

    private void Awake()
    {
        // Captures the inspector angle before any shot changes it, so RoomReset can restore it.
        initDir = direction;
        possessBody = GetComponent<PossessBody>();
        if (possessBody)
            possessBody.ExitPossession += PossessExit;
    }

    private void OnEnable()
    {
        // Clears the flag before any new wait, because a cooldown coroutine that was stopped never
        // reaches its reset.
        isCooldown = false;
        // startDelay wins over prewarm. With prewarm set and no delay, no cooldown runs, so the
        // first shot can fire at once.
        if (startDelay > 0)
            StartCoroutine(Cooldown(startDelay));
        else if(!prewarm)
            StartCoroutine(Cooldown(coolDown));

        controller.Aim = direction;
        SingletonBehaviour<RoomProperties>.Instance.ResetRoom += RoomReset;
    }

    private void PossessExit(Possessor p)
    {
        direction = grabDirectionOnReEnable.direction;
    }

    private void RoomReset(RoomManager room)
    {
        if (room == RoomManager.GetCurrentRoom(gameObject) && !room.roomComplete)
        {
            direction = initDir;
        }
    }

    private void OnDisable()
    {
        SingletonBehaviour<RoomProperties>.Instance.ResetRoom -= RoomReset;
    }

    public void Shoot(float angle)
    {
        // A coolDown of zero or less turns shooting off entirely, not just the wait.
        if(!isCooldown && coolDown > 0)
        {
            this.angle = angle;
            Shoot();
        }
    }

    public void Shoot(Vector2 direction)
    {
        if (!isCooldown && coolDown > 0)
        {
            this.direction = direction;
            Shoot();
        }
    }

    public void Shoot()
    {
        if (!isCooldown && coolDown > 0)
        {
            controller.Aim = direction;
            controller.TriggerAction.AddPress();
            StartCoroutine(Cooldown(coolDown));
        }
    }

    private void Update()
    {
        controller.Aim = direction;
        RepeatFire();
    }

    void RepeatFire()
    {
        if (!onRepeat) return;
        // If a Targeter is assigned and has no target, repeat fire is skipped. With no Targeter,
        // it fires whenever the cooldown allows.
        if (repeatOnlyWithinProximity && !repeatOnlyWithinProximity.Target)
        {
            return;
        }

        Shoot();
    }

    IEnumerator Cooldown(float t)
    {
        isCooldown = true;
        yield return new WaitForSeconds(t);
        isCooldown = false;   
    }
}
