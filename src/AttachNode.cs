/*
 * Keeps this object on one numbered node of a SpriteAnimNodes component, which defaults to the
 * parent's, and copies that component's SpriteRenderer flip flags onto its own. Awake resolves the
 * references and snaps the object once, and LateUpdate repeats this every frame.
 */
using UnityEngine;
using PowerTools;

public class AttachNode : MonoBehaviour
{
    public SpriteAnimNodes rooted_nodes;
    public int node;

    SpriteRenderer rooted_spriteRenderer;
    SpriteRenderer spriteRenderer;

    void Awake()
    {
        if(rooted_nodes == null)
            rooted_nodes = transform.parent.gameObject.GetComponent<SpriteAnimNodes>();

        rooted_spriteRenderer = rooted_nodes.GetComponent<SpriteRenderer>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetPos();
    }

    void LateUpdate()
    {
        SetPos();
    }

    void SetPos()
    {
        if (spriteRenderer && rooted_spriteRenderer)
        {
            spriteRenderer.flipX = rooted_spriteRenderer.flipX;
            spriteRenderer.flipY = rooted_spriteRenderer.flipY;
        } 

        // The node position is re-read every frame, so this object follows the node as the
        // animation moves it.
        transform.position = rooted_nodes.GetPosition(node, false);
    }
}
