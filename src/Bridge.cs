/*
 * A door shown as a bridge whose sprite height slides between zero (open) and the height it had at
 * Awake (closed). SetDoor restarts the sliding coroutine and raises the open or close event at
 * once, not when the slide ends. Each frame the collider is enabled only while the length exceeds
 * 0.2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bridge : Door
{
    SpriteRenderer sprRenderer;
    
    public float bridgeSpeedPerUnit = 12f;
    float bridgeMaxLength = 1;
    float bridgeLength
    {
        get => sprRenderer.size.y;
        set => sprRenderer.size = new Vector2(sprRenderer.size.x, value);
    }

    protected new void Awake()
    {
        base.Awake();
        sprRenderer = GetComponent<SpriteRenderer>();
        // The authored sprite height becomes the full closed length.
        bridgeMaxLength = bridgeLength;
    }

    protected override void Init()
    {
        bridgeLength = open ? 0 : bridgeMaxLength;
    }


    public override void SetDoor(bool isOpen)
    {
        if (isOpen == open) return;
            open = isOpen;
        StopAllCoroutines();
        StartCoroutine(BridgeTransition(isOpen));
        if (isOpen) onDoorOpen?.Invoke();
        else onDoorClose?.Invoke();
    }

    private void Update()
    {
        collider.enabled = bridgeLength > 0.2;
    }

    IEnumerator BridgeTransition(bool isOpen)
    {
        float finalSize = isOpen ? 0 : bridgeMaxLength;
        float speed = isOpen ? -bridgeSpeedPerUnit : bridgeSpeedPerUnit;
        
        // The do-while always takes at least one step, so a bridge resting exactly on a bound
        // still leaves it. The loop ends once the length leaves the open range. At 12 units per
        // second and length 1, that takes about 0.083 s.
        do
        {
            bridgeLength += Time.deltaTime * speed;
            yield return null;
        }
        while (bridgeLength > 0 && bridgeLength < bridgeMaxLength);

        // Snaps to the exact end value, since the last step overshoots.
        bridgeLength = finalSize;
    }
}
