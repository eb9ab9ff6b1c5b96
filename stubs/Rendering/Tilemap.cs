// Stand-in for Unity's Tilemap (UnityEngine.Tilemaps.Tilemap): the whole map's tint only.
namespace UnityEngine.Tilemaps {
	public class Tilemap : Component {
		public Color color = Color.white;
	}
}
