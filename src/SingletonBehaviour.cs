using UnityEngine;

/// <summary>
/// A component with one scene instance, reachable through Instance. Subclasses with their own
/// Awake call base.Awake().
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake while no live instance holds it (a later copy, such as one a reloaded scene
	/// brings, leaves it); looked up in the scene when asked before it, or once the instance is destroyed.
	/// </summary>
	public static T Instance {
		get {
			if (!_instance) { _instance = FindObjectOfType<T>(); }
			return _instance;
		}
	}
	static T _instance;

	protected void Awake() {
		if (!_instance) { _instance = this as T; }
	}
}
