/// <summary>
/// A string set in the inspector, read as a plain string.
/// </summary>
[System.Serializable]
public class StringReference {
	public string value;

	public static implicit operator string(StringReference reference) {
		return reference.value;
	}
}
