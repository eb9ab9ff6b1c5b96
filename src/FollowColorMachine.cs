/*
 * A ColorMachine that borrows its color states and default state from another machine, by default
 * the parent's, and also runs in edit mode.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class FollowColorMachine : ColorMachine
{
	public ColorMachine followMachine;
	public override List<ActionableColorState> colorStates { get { return followMachine.colorStates; } }

	protected void OnEnable()
	{
		base.OnEnable();

		if (!followMachine) followMachine = transform.parent.GetComponent<ColorMachine>();
		defaultState = followMachine.defaultState;
	}
}
