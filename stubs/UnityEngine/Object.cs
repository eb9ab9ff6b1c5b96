// Stand-in for the Unity engine: the object model (Object, ScriptableObject) and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId;
		int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }
		public int GetInstanceID() => id;
		public override int GetHashCode() => id;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
		public override string ToString() => name + " (" + GetType().Name + ")";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		/// <summary>A copy of a plain asset (material, scriptable object); object trees clone in Engine.</summary>
		internal virtual Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			copy.objectName = objectName + "(Clone)";
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, false, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			Engine.Instantiate(original, null, false, Tuple.Create(position, rotation));
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, false, null);
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
			Engine.Instantiate(original, parent, instantiateInWorldSpace, null);

		public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Unity keeps only root objects, or components on root objects, and logs a warning for
			// any other object. This stub marks the root of the given object's tree instead.
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.SceneComponents(typeof(T), false).OfType<T>().ToArray();
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = type.Name;
			Engine.InitSerialized(so, 0);
			Engine.assets.Add(so);
			return so;
		}
	}
}
