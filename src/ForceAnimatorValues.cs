using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Allows you to enforce bool, int, and float values onto an animator easily
/// </summary>
public class ForceAnimatorValues : MonoBehaviour
{
	public Animator animator;

	public List<NamedBool> bools = new List<NamedBool>();
	public List<NamedFloat> floats = new List<NamedFloat>();
	public List<NamedInt> ints = new List<NamedInt>();

	/// <summary>
	/// Values are applied on each enable, not every frame. Later changes by other scripts remain.
	/// </summary>
	void OnEnable()
	{
		if (!animator) animator = GetComponent<Animator>();

		SetValues();
	}
	void SetValues()
	{
		// Applied in order: bools, then floats, then ints.
		foreach (NamedBool namedBool in bools)
		{
			Extensible.CheckSetBool(animator, namedBool.name, namedBool.value);
		}
		foreach (NamedFloat namedFloat in floats)
		{
			Extensible.CheckSetFloat(animator, namedFloat.name, namedFloat.value);
		}
		foreach (NamedInt namedInt in ints)
		{
			Extensible.CheckSetInteger(animator, namedInt.name, namedInt.value);
		}
	}
}

/// <summary>
/// Name and value pair. It and the concrete subclasses carry [Serializable], so their lists appear
/// in the inspector with the name and value.
/// </summary>
[Serializable]
public abstract class NamedValue<T>
{
	public StringReference name;
	public T value;
}

[Serializable]
public class NamedBool : NamedValue<bool>
{ }
[Serializable]
public class NamedFloat : NamedValue<float>
{ }
[Serializable]
public class NamedInt : NamedValue<int>
{ }
