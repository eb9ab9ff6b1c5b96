// Stand-in for the Universal Render Pipeline's 2D light (UnityEngine.Experimental.Rendering.Universal.Light2D): its colour only.
namespace UnityEngine.Experimental.Rendering.Universal {
	public class Light2D : Behaviour {
		public Color color = Color.white;
	}
}
