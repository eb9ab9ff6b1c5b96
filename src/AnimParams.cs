using System;
using UnityEngine;

public static class AnimParams {
	/// <summary>
	/// Whether the animator has a parameter of that name and type.
	/// </summary>
	public static bool HasParameter(string name, Animator animator, AnimatorControllerParameterType type) {
		return Array.Exists(animator.parameters, p => p.name == name && p.type == type);
	}
}
