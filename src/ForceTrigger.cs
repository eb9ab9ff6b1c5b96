/*
 * While active, pushes the rigidbodies inside its 2D trigger along the object's right axis and
 * sends the signed speed, or zero when inactive, to the animator.
 */
using UnityEngine;
public class ForceTrigger : ActionableBehaviour
{
    public bool active;
    private Animator animator;
    public override bool isActive { get { return active; } }

    public float speed = 40f;

    private void Awake()
    {
        animator=GetComponent<Animator>();
    }


    void OnTriggerStay2D( Collider2D collision)
    {
        if(active)
        {
            collision.attachedRigidbody.AddForce(transform.right * speed);
        }
    }

    public void Reverse()
    {
        // Negating flips both the push direction and the animator value, e.g. 40 becomes -40.
        speed = -speed;
    }

    private void LateUpdate()
    {
        if(animator)
        {
            if (active)
                animator.CheckSetFloat( "ForceSpeed", speed);
            else
                animator.CheckSetFloat( "ForceSpeed", 0f);
        }

    }
}
