using UnityEngine;

/// <summary>
/// A component with one scene instance, reachable through Instance. Subclasses with their own
/// Awake call base.Awake().
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	/// <summary>
	/// Set by Awake; looked up in the scene when asked before it, or once the instance is destroyed.
	/// </summary>
	public static T Instance {
		get {
			if (!_instance) { _instance = FindObjectOfType<T>(); }
			return _instance;
		}
	}
	static T _instance;

	protected void Awake() {
		_instance = this as T;
	}
}
