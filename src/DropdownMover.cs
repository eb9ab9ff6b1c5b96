/*
 * A toggle that passes its selection on to an enclosing EventSensitiveScrollRect, which scrolls
 * the list so the selected item shows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DropdownMover : Toggle
{
	public EventSensitiveScrollRect e;

	protected override void Awake()
	{
		base.Awake();
		if (!e) e = GetComponentInParent<EventSensitiveScrollRect>();
	}

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
		e.OnUpdateSelected(eventData);
	}
}
