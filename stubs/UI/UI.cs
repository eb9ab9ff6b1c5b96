// Stand-in for Unity's UI package (UnityEngine.UI) and the engine's CanvasRenderer: state only, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine {
	public class CanvasRenderer : Component {
		float alpha = 1;
		public void SetAlpha(float alpha) => this.alpha = alpha;
		public float GetAlpha() => alpha;
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public Material material;
		CanvasRenderer _canvasRenderer;

		/// <summary>The CanvasRenderer on this object, added if missing.</summary>
		public CanvasRenderer canvasRenderer {
			get {
				if (!_canvasRenderer) _canvasRenderer = GetComponent<CanvasRenderer>();
				if (!_canvasRenderer) _canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				return _canvasRenderer;
			}
		}
	}

	public class Image : Graphic {
		public float fillAmount = 1;
	}

	public class Selectable : MonoBehaviour {
		public bool interactable = true;
		protected virtual void Awake() { }
		public virtual void OnSelect(BaseEventData eventData) { }
	}

	public class Button : Selectable { }

	public class Toggle : Selectable { }

	public class ScrollRect : MonoBehaviour {
		public RectTransform content;
		public RectTransform viewport;
		/// <summary>Scroll position, 0 to 1 per axis.</summary>
		public Vector2 normalizedPosition;
	}
}
