using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EventSensitiveScrollRect : MonoBehaviour, IUpdateSelectedHandler
{
	/// <summary>
	/// Fraction of the selected item's height left visible beyond it.
	/// </summary>
	private static float SCROLL_MARGIN = .3f;
	private ScrollRect sr;
	public void Awake()
    {
		sr = this.gameObject.GetComponent<ScrollRect>();
	}

	public void OnUpdateSelected(BaseEventData eventData)
	{
		// we know the content and viewport variables are already defined because OnUpdateSelected() can't be called if that object doesn't exist in memory
		float contentHeight = sr.content.rect.height;
		float viewportHeight = sr.viewport.rect.height;
		//position of the middle of the selected element, measured from the middle of content
		float selectedPos = eventData.selectedObject.transform.localPosition.y;
		//position of the top edge of the selected element, measured from the middle of content
		float selectedPosTopEdge = selectedPos + eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;
		//position of the bottom edge of the selected element, measured from the middle of content
		float selectedPosBottomEdge = selectedPos - eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;
		//position of the top edge of the mask/viewport
		float viewportPosTopEdge = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
		//position of the bottom edge of the mask/viewport
		float viewportPosBottomEdge = viewportPosTopEdge + viewportHeight;


		float movement;
		if (selectedPosTopEdge > viewportPosBottomEdge)
		{
			//if the selected element's top edge is lower on the screen than the mask/viewport
			movement = selectedPosTopEdge - viewportHeight + eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
		}
		else if (selectedPosBottomEdge < viewportPosTopEdge)
		{
			//if the selected element's bottom edge is higher on the screen than the mask/viewport
			movement = selectedPosBottomEdge - eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
		}
		else
		{
			//if the selected element's top edge is lower than the mask/viewport's bottom edge
			//and the selected element's bottom edge is higher than the mask/viewport's top edge (meaning it's completely visible)
			return;
		}

		// Inverse of the window formula. Example: item bottom -325, height 50 gives movement -340
		// and (660)/800 = 0.825.
		float movementNormalized = (movement + contentHeight) / (contentHeight - viewportHeight);
		// Horizontal position is always reset to 0.
		sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(movementNormalized));
	}
}
