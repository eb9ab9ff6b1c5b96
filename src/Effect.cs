/*
 * Animator state behaviour that plays a sound through the animator's AudioSender and shakes the
 * camera when its state enters, updates or exits, as the flags choose.
 */
using System;
using UnityEngine;

public class Effect : StateMachineBehaviour
{
	/// <summary>
	/// Flags combine, so enter and exit together is 5.
	/// </summary>
	[System.Flags]
	public enum StateEvents { none = 0, enter = 1, update = 2, exit = 4 }
	AudioSender audioSender;
	public AudioClip soundEffect;
	public int cameraShake;

	public StateEvents eventOnStates = StateEvents.exit;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (eventOnStates.HasFlag(StateEvents.enter) && animator.GetBool("PlayEffects"))
			TriggerEvent(animator);
	}
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Update fires on every frame the state runs, so sound and shake repeat each frame.
		if (eventOnStates.HasFlag(StateEvents.update))
			TriggerEvent(animator);
	}
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (eventOnStates.HasFlag(StateEvents.exit))
			TriggerEvent(animator);
	}

	void TriggerEvent(Animator animator)
	{
		// With no PlayEffects parameter the effect always fires; with one, it fires only while it
		// is true, so Door's SetDoor with invokeEvents false mutes it.
		if (Extensible.HasParameter(animator, "PlayEffects") && !animator.GetBool("PlayEffects")) return;

		if (!audioSender) { audioSender = animator.GetComponent<AudioSender>(); }
		if (audioSender && soundEffect)
		{
			audioSender.PlaySound(soundEffect);
		}

		if (cameraShake > 0)
			SingletonBehaviour<CameraShake>.Instance?.Shake(0.1f, cameraShake);
	}
}
