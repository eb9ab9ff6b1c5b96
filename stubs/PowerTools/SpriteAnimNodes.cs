// Stand-in for PowerTools' SpriteAnimNodes (PowerTools.SpriteAnimNodes): node offsets that animations would move.
using UnityEngine;

namespace PowerTools {
	public class SpriteAnimNodes : MonoBehaviour {
		/// <summary>Each node's offset from the object, unflipped; hosts set them.</summary>
		public Vector2[] nodes = new Vector2[10];

		/// <summary>World position of a node, mirrored by the SpriteRenderer's flipX/flipY unless ignoreFlip.</summary>
		public Vector3 GetPosition(int node, bool ignoreFlip = false) {
			Vector2 offset = nodes[node];
			SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
			if (spriteRenderer && !ignoreFlip) {
				if (spriteRenderer.flipX) offset.x = -offset.x;
				if (spriteRenderer.flipY) offset.y = -offset.y;
			}
			return transform.position + (Vector3)offset;
		}
	}
}
