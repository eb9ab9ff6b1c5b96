/*
 * Animator state behaviours reach their assigned AIBrain's controller and game object through it.
 */
using UnityEngine;

public abstract class AIStateBehaviour : StateMachineBehaviour
{
    public AIBrain aiBrain { get; set; }

    public AIPController controller => aiBrain.controller;

    public GameObject gameObject => aiBrain.gameObject;
}
