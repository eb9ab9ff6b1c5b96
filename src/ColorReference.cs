using UnityEngine;

/// <summary>
/// A colour value that holders of the same reference share.
/// </summary>
[System.Serializable]
public class ColorReference {
	public Color value;

	public ColorReference(Color color) {
		value = color;
	}

	public static implicit operator Color(ColorReference reference) {
		return reference.value;
	}
}
