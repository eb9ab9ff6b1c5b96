using System;
using UnityEngine;

/// <summary>
/// Extension methods for vectors, transforms, colours, materials and animators.
/// </summary>
public static class Extensible {
	/// <summary>
	/// Angle in degrees, 0 pointing right, counter-clockwise, in 0..360.
	/// </summary>
	public static float ToDeg(this Vector2 v) {
		float deg = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		return deg < 0 ? deg + 360f : deg;
	}

	/// <summary>
	/// Normalised direction from one point to another.
	/// </summary>
	public static Vector2 DirectionTowards(this Vector2 from, Vector2 to) {
		return (to - from).normalized;
	}

	public static Vector2 DirectionTowards(this Vector3 from, Vector2 to) {
		return DirectionTowards((Vector2)from, to);
	}

	/// <summary>
	/// Moves the transform to a 2D position; keepZ keeps its depth, otherwise z becomes 0.
	/// </summary>
	public static void GoTo(this Transform transform, Vector2 position, bool keepZ = false) {
		transform.position = new Vector3(position.x, position.y, keepZ ? transform.position.z : 0f);
	}

	public static Vector2 position2D(this Transform transform) {
		return transform.position;
	}

	public static Transform[] GetChildren(this Transform transform) {
		Transform[] children = new Transform[transform.childCount];
		for (int i = 0; i < children.Length; i++) { children[i] = transform.GetChild(i); }
		return children;
	}

	/// <summary>
	/// Writes the state's three channel colours into the material.
	/// </summary>
	public static void SetColorState(this Material material, ColorState state) {
		material.SetColor("_R_Color", state.redChannel);
		material.SetColor("_G_Color", state.greenChannel);
		material.SetColor("_B_Color", state.blueChannel);
	}

	/// <summary>
	/// Whether the animator has a parameter of that name; false for no animator.
	/// </summary>
	public static bool HasParameter(this Animator animator, string name) {
		return animator != null && Array.Exists(animator.parameters, p => p.name == name);
	}

	// The Check* setters set a parameter only when the animator has it with that type.
	private static bool Has(Animator animator, string name, AnimatorControllerParameterType type) {
		return animator != null && AnimParams.HasParameter(name, animator, type);
	}

	public static void CheckSetBool(this Animator animator, string name, bool value) {
		if (Has(animator, name, AnimatorControllerParameterType.Bool)) { animator.SetBool(name, value); }
	}

	public static void CheckSetFloat(this Animator animator, string name, float value) {
		if (Has(animator, name, AnimatorControllerParameterType.Float)) { animator.SetFloat(name, value); }
	}

	public static void CheckSetInteger(this Animator animator, string name, int value) {
		if (Has(animator, name, AnimatorControllerParameterType.Int)) { animator.SetInteger(name, value); }
	}

	public static void CheckSetTrigger(this Animator animator, string name) {
		if (Has(animator, name, AnimatorControllerParameterType.Trigger)) { animator.SetTrigger(name); }
	}

	/// <summary>
	/// Whether this is the transform the player now controls.
	/// </summary>
	public static bool IsControlFocal(this Transform transform) {
		return transform == PossessTracker.currentTarget;
	}

	public static Color GetColorAlpha(this Color color, float alpha) {
		return new Color(color.r, color.g, color.b, alpha);
	}

	public static Vector2 SetX(this Vector2 v, float x) {
		return new Vector2(x, v.y);
	}

	public static Vector3 SetY(this Vector3 v, float y) {
		return new Vector3(v.x, y, v.z);
	}

	public static bool ToBool(this int i) {
		return i != 0;
	}

	public static int ToInt(this bool b) {
		return b ? 1 : 0;
	}
}
