using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An animator's float, int and bool parameter names, sorted by type.
/// </summary>
public class SortedAnimParams {
	public List<string> floats = new List<string>();
	public List<string> ints = new List<string>();
	public List<string> bools = new List<string>();

	public void Sort(Animator animator) {
		floats.Clear();
		ints.Clear();
		bools.Clear();
		foreach (AnimatorControllerParameter p in animator.parameters) {
			switch (p.type) {
				case AnimatorControllerParameterType.Float: floats.Add(p.name); break;
				case AnimatorControllerParameterType.Int: ints.Add(p.name); break;
				case AnimatorControllerParameterType.Bool: bools.Add(p.name); break;
			}
		}
	}

	/// <summary>
	/// Drops the names that the other animator lacks with the same type.
	/// </summary>
	public void TrimAll(Animator other) {
		floats.RemoveAll(n => !AnimParams.HasParameter(n, other, AnimatorControllerParameterType.Float));
		ints.RemoveAll(n => !AnimParams.HasParameter(n, other, AnimatorControllerParameterType.Int));
		bools.RemoveAll(n => !AnimParams.HasParameter(n, other, AnimatorControllerParameterType.Bool));
	}
}
