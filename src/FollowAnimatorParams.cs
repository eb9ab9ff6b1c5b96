/*
 * Each LateUpdate, copies float, int and bool parameters from a leader Animator, by default the
 * parent's, into this object's Animator. Awake sorts the leader's parameters by type through
 * SortedAnimParams and passes this Animator to TrimAll, so the name lists are built once. Triggers
 * are not copied.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class FollowAnimatorParams : MonoBehaviour
{
    public Animator rooted_animator;
    SortedAnimParams rooted_sortedParams = new SortedAnimParams();
    Animator animator;

    void Awake()
    {
        if(rooted_animator == null)
            rooted_animator = transform.parent.gameObject.GetComponent<Animator>();

        animator = GetComponent<Animator>();

        rooted_sortedParams.Sort(rooted_animator);
        rooted_sortedParams.TrimAll(animator);
    }

    void LateUpdate()
    {
        FollowAnimator(ref animator, rooted_animator, rooted_sortedParams);
    }

    void FollowAnimator(
        ref Animator follower,
        Animator leader,
        SortedAnimParams sortedParams)
    {
        foreach (string name in sortedParams.floats)
            follower.SetFloat(name, leader.GetFloat(name));

        foreach (string name in sortedParams.ints)
            follower.SetInteger(name, leader.GetInteger(name));

        foreach (string name in sortedParams.bools)
            follower.SetBool(name, leader.GetBool(name));
    }
}
