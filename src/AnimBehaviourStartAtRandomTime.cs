/*
 * On the first entry into its state, restarts that state at a random normalized time between
 * minClamp and maxClamp. It can also randomize the whole animator's speed. Later entries are left
 * alone.
 */
using UnityEngine;

public class AnimBehaviourStartAtRandomTime : StateMachineBehaviour
{
    [Range(0.0f, 1.0f)]
    public float minClamp;
    [Range(0.0f, 1.0f)]
    public float maxClamp = 1f;

    [Range(0.0f, 1.0f)]
    public float randomSpeedOffset;

    bool initialized;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (initialized) return;

        initialized = true;
        
        // An empty or inverted range skips both randomizations, yet still counts as initialized.
        if (minClamp >= maxClamp) return; 

        if(randomSpeedOffset != 0)
        {
            // For example, an offset of 0.4 gives a speed between 0.8 and 1.2.
            float t = Random.Range(1 - randomSpeedOffset / 2, 1 + randomSpeedOffset / 2);
            animator.speed = t;
        }

        float tRandom = Random.Range(minClamp, maxClamp);
        animator.Play(stateInfo.fullPathHash, layerIndex, tRandom);
    }
}
