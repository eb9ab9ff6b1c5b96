using UnityEngine;

namespace FenriVex {
	/// <summary>
	/// Space kept on each side of a box.
	/// </summary>
	[System.Serializable]
	public class Margins {
		public float left, right, top, bottom;

		public Margins(float left, float right, float top, float bottom) {
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		/// <summary>
		/// Total horizontal and vertical margin.
		/// </summary>
		public Vector2 size => new Vector2(left + right, top + bottom);
	}
}
