// Stand-in for Unity's UI package: UnityEngine.EventSystems (event data and the handler DropdownMover and EventSensitiveScrollRect use).
namespace UnityEngine.EventSystems {
	public class BaseEventData {
		/// <summary>The object the event system has selected; hosts set it.</summary>
		public GameObject selectedObject { get; set; }
	}

	public interface IUpdateSelectedHandler {
		void OnUpdateSelected(BaseEventData eventData);
	}
}
