// Stand-in for the Unity engine: the player loop. Engine is for hosts (the example, the tests) only:
// Step runs one frame in Unity's order, Reset empties the scene and the engine's static state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> assets = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Component> pendingWake = new List<Component>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool inFrame, tearingDown;
		static float fixedAccumulator;
		static int updatePass, fixedPass, endPass;

		/// <summary>Runs one frame of deltaTime unscaled seconds.</summary>
		public static void Step(float deltaTime) {
			inFrame = true;
			try {
				Time.BeginFrame(deltaTime);
				UnityEngine.InputSystem.InputSystem.Update();
				SceneManager.Activate();
				foreach (Component c in pendingWake.ToArray()) {
					pendingWake.Remove(c);
					c.pending = false;
					if (!c.destroyed && c.go.activeInHierarchy) Wake(c);
				}
				Each(c => { }, true);
				fixedAccumulator += Time.deltaTime;
				// There is no maximumDeltaTime cap in this stub, unlike Unity, so one long frame
				// runs every fixed step that fits into it. The 1e-6 tolerance makes a 0.02 s frame
				// count as exactly one step despite float rounding.
				while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.inFixedStep = true;
					Each(c => Call(c, "FixedUpdate"), true);
					Physics2D.Simulate(Time.fixedDeltaTime);
					fixedPass++;
					RunCoroutines(w => w is WaitForFixedUpdate);
					Time.inFixedStep = false;
				}
				Each(c => Call(c, "Update"), true);
				updatePass++;
				RunCoroutines(w => !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame));
				Each(c => Call(c, "LateUpdate"), true);
				ProcessDestroys();
				// Each enabled camera gets two fresh, empty RenderTextures every frame as
				// OnRenderImage's source and destination, not the camera's real target.
				foreach (Camera cam in SceneComponents(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray())
					cam.gameObject.SendMessage("OnRenderImage", new[] { new RenderTexture(), new RenderTexture() }, SendMessageOptions.DontRequireReceiver);
				endPass++;
				RunCoroutines(w => w is WaitForEndOfFrame);
				ProcessDestroys();
			} finally {
				inFrame = false;
				Time.inFixedStep = false;
			}
		}

		/// <summary>Destroys every object and forgets the engine's static state, for a fresh scene.</summary>
		public static void Reset() {
			UnloadScene(true);
			objects.Clear();
			assets.Clear();
			coroutines.Clear();
			pendingWake.Clear();
			destroyQueue.Clear();
			scenes.Clear();
			fixedAccumulator = 0f;
			Time.Reset();
			PlayerPrefs.values.Clear();
			Screen.Reset();
			Cursor.visible = true;
			QualitySettings.vSyncCount = 1;
			SceneManager.Reset();
			Physics2D.ResetState();
			UnityEngine.InputSystem.InputSystem.ResetState();
		}

		/// <summary>Turns an object tree into a prefab asset that is never woken or ticked, only cloned.</summary>
		public static GameObject MakePrefab(GameObject root) {
			foreach (GameObject g in root.Tree(true).ToArray()) {
				g.isAsset = true;
				objects.Remove(g);
				foreach (Component c in g.components) { pendingWake.Remove(c); c.pending = false; }
			}
			return root;
		}

		/// <summary>Registers a scene: SceneManager.LoadSceneAsync(name) runs build to create its objects.</summary>
		public static void AddScene(string name, Action build) => scenes[name] = build;

		/// <summary>Runs a scene's build; what it adds wakes after it, in the order added, as a Unity scene's objects do.</summary>
		internal static void Build(Action build) {
			inFrame = false;
			try { build(); } finally { inFrame = true; }
		}

		// ---- lifecycle ----

		static void Each(Action<Component> action, bool startFirst) {
			foreach (GameObject g in objects.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray()) {
					if (c.destroyed || !c.awoken || !c.live || !g.activeInHierarchy) continue;
					if (startFirst && !c.started) {
						c.started = true;
						Call(c, "Start");
						if (c.destroyed || !c.live) continue;
					}
					action(c);
				}
			}
		}

		internal static void ComponentAdded(Component c) {
			if (c.go.isAsset) return;
			if (inFrame) {
				if (c.go.activeInHierarchy) Wake(c);
			} else {
				// Outside Step, as during host setup, Awake and OnEnable wait for the next frame.
				// In Unity, AddComponent runs Awake at once.
				c.pending = true;
				pendingWake.Add(c);
			}
		}

		internal static void Wake(Component c) {
			if (c.awoken) return;
			c.awoken = true;
			Call(c, "Awake");
			if (!c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Enable(c);
		}

		internal static void Enable(Component c) {
			if (c.live) return;
			c.live = true;
			Call(c, "OnEnable");
		}

		internal static void Disable(Component c) {
			if (!c.live) return;
			c.live = false;
			Call(c, "OnDisable");
		}

		internal static void ActivationChanged(GameObject root, bool active) {
			if (root.isAsset) return;
			foreach (GameObject g in Subtree(root)) {
				if (g.destroyed || (g != root && !g.activeSelf)) continue;
				foreach (Component c in g.components.ToArray()) {
					if (c.destroyed || c.pending) continue;
					if (active) {
						if (!c.awoken) Wake(c);
						else if (!(c is Behaviour b) || b.enabled) Enable(c);
					} else {
						Disable(c);
						if (c is MonoBehaviour m) m.StopAllCoroutines();
					}
				}
			}
		}

		static IEnumerable<GameObject> Subtree(GameObject g) {
			yield return g;
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.activeSelf) foreach (GameObject d in Subtree(child.gameObject)) yield return d;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters) {
			if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
			return methods[(type, name, parameters)] = found;
		}

		static void Call(Component c, string message) {
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			if (m == null) return;
			try {
				m.Invoke(c, null);
			} catch (TargetInvocationException e) {
				// An exception from a message is rethrown and aborts the rest of the frame. Unity
				// logs it and carries on with the next component.
				if (!tearingDown) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Invokes a message with one argument, or none; a value array spreads over several.</summary>
		internal static bool Send(Component c, string message, object value) {
			object[] args = value is object[] many ? many : value == null ? new object[0] : new[] { value };
			MethodInfo m = FindMethod(c.GetType(), message, args.Length) ?? FindMethod(c.GetType(), message, 0);
			if (m == null) return false;
			try {
				m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}

		internal static IEnumerable<Component> SceneComponents(Type type, bool includeInactive) =>
			objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy))
				.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));

		// ---- coroutines ----

		internal static void Advance(Coroutine c) {
			while (!c.done) {
				IEnumerator top = c.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch {
					c.Stop();
					// A coroutine that throws is stopped and the exception propagates to the
					// caller. Unity logs it instead.
					throw;
				}
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) { c.Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.waitingFor = y;
				c.passAtYield = y is WaitForFixedUpdate ? fixedPass : y is WaitForEndOfFrame ? endPass : updatePass;
				c.resumeAt = y is WaitForSeconds s ? Time.time + s.seconds
					: y is WaitForSecondsRealtime r ? Time.unscaledTime + r.seconds : 0f;
				return;
			}
		}

		static void RunCoroutines(Func<object, bool> kind) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || !kind(c.waitingFor)) continue;
				object w = c.waitingFor;
				int pass = w is WaitForFixedUpdate ? fixedPass : w is WaitForEndOfFrame ? endPass : updatePass;
				bool ready = pass > c.passAtYield && (w is WaitForSeconds ? Time.time >= c.resumeAt
					: w is WaitForSecondsRealtime ? Time.unscaledTime >= c.resumeAt
					: w is Coroutine other ? other.done
					: !(w is AsyncOperation op) || op.isDone);
				if (ready) Advance(c);
			}
		}

		// ---- creation and destruction ----

		internal static T Instantiate<T>(T original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose) where T : Object {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = original.CloneAsset();
				assets.Add(copy);
				return (T)copy;
			}
			var map = new Dictionary<object, object>();
			GameObject clone = CloneTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component from && !(from is Transform)) {
					CopyFields(from, pair.Value, map, 0);
					((Component)pair.Value).OnCloned();
				}
			Transform t = clone.transform;
			if (pose != null) {
				t.SetParent(parent, false);
				t.position = pose.Item1;
				t.rotation = pose.Item2;
			} else if (parent != null) {
				if (worldSpace) { t.SetParent(parent, false); t.position = source.transform.position; t.rotation = source.transform.rotation; }
				else t.SetParent(parent, false);
			}
			foreach (GameObject g in clone.Tree(false).ToArray())
				foreach (Component c in g.components.ToArray())
					if (!c.destroyed && g.activeInHierarchy) Wake(c);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map) {
			var g = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf) g.SetActive(false);
			if (source.transform is RectTransform) ToRectTransform(g);
			source.transform.CopyTo(g.transform);
			map[source] = g;
			map[source.transform] = g.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = g;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}

		static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

		/// <summary>A plain class's inherited fields count only up to its first base without [Serializable].</summary>
		static IEnumerable<FieldInfo> SerializedFields(Type type) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object)
				&& (typeof(Object).IsAssignableFrom(t) || IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false)); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (f.IsPublic || IsEngineType(t) || f.IsDefined(typeof(SerializeField))))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth) {
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				if (Copy(f.GetValue(from), f.FieldType, map, depth, out object value)) f.SetValue(to, value);
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static bool Copy(object value, Type declared, Dictionary<object, object> map, int depth, out object result) {
			result = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return true;
			if (value is Object o) { result = map.TryGetValue(o, out object mapped) ? mapped : o; return true; }
			if (value is Delegate) return true;
			if (depth > 10) return false;
			Type type = value.GetType();
			if (value is Array array) {
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					if (Copy(array.GetValue(i), type.GetElementType(), map, depth + 1, out object item)) copy.SetValue(item, i);
				result = copy;
				return true;
			}
			if (value is IList list && type.IsGenericType) {
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object element in list)
					copy.Add(Copy(element, null, map, depth + 1, out object item) ? item : null);
				result = copy;
				return true;
			}
			if (type.IsValueType) return true;
			if (!type.IsDefined(typeof(SerializableAttribute), false) && !IsEngineType(type)) return false;
			result = New(type);
			foreach (FieldInfo f in SerializedFields(type))
				if (Copy(f.GetValue(value), f.FieldType, map, depth + 1, out object item)) f.SetValue(result, item);
			return true;
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

		static bool IsSerializedClass(Type t) => t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
			&& !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

		/// <summary>
		/// Fills what Unity's serialiser never leaves null: strings (""), arrays, lists, and
		/// [Serializable] objects, also as array and list elements.
		/// </summary>
		internal static void InitSerialized(object target, int depth) {
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType())) {
				Type t = f.FieldType;
				if (typeof(Object).IsAssignableFrom(t) || t.IsInterface) continue;
				object value = f.GetValue(target);
				if (value == null) {
					value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
						: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsSerializedClass(t) ? New(t) : null;
					f.SetValue(target, value);
				}
				if (value is IList list) {
					Type element = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
					for (int i = 0; i < list.Count && IsSerializedClass(element); i++) {
						if (list[i] == null) list[i] = New(element);
						InitSerialized(list[i], depth + 1);
					}
				} else if (value != null && IsSerializedClass(value.GetType())) InitSerialized(value, depth + 1);
			}
		}

		internal static RectTransform ToRectTransform(GameObject g) {
			if (g.transform is RectTransform existing) return existing;
			Transform old = g.transform;
			var rect = new RectTransform { go = g, parentTransform = old.parentTransform };
			old.CopyTo(rect);
			rect.children.AddRange(old.children);
			foreach (Transform child in rect.children) child.parentTransform = rect;
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
			g.components[g.components.IndexOf(old)] = rect;
			g.transformComponent = rect;
			return rect;
		}

		internal static void Destroy(Object obj, float t) {
			if (obj) destroyQueue.Add((obj, Time.time + t));
		}

		static void ProcessDestroys() {
			foreach (var entry in destroyQueue.ToArray())
				if (Time.time >= entry.at) {
					destroyQueue.Remove(entry);
					DestroyNow(entry.obj);
				}
		}

		static void DestroyNow(Object obj) {
			if (!obj) return;
			if (obj is GameObject g) {
				if (g.activeInHierarchy) ActivationChanged(g, false);
				foreach (GameObject d in g.Tree(true).Reverse().ToArray()) {
					foreach (Component c in d.components.ToArray()) DestroyComponent(c);
					d.destroyed = true;
					objects.Remove(d);
				}
				g.transform.parentTransform?.children.Remove(g.transform);
			} else if (obj is Component c) {
				DestroyComponent(c);
				c.go.components.Remove(c);
			} else obj.destroyed = true;
		}

		static void DestroyComponent(Component c) {
			if (c.destroyed) return;
			Disable(c);
			if (c is MonoBehaviour m) m.StopAllCoroutines();
			if (c.awoken) Call(c, "OnDestroy");
			c.destroyed = true;
			pendingWake.Remove(c);
		}

		/// <summary>Destroys the scene's root objects, keeping DontDestroyOnLoad ones unless all is set.</summary>
		internal static void UnloadScene(bool all) {
			tearingDown = true;
			try {
				foreach (GameObject g in objects.Where(g => g.transform.parent == null && (all || !g.keepOnLoad)).ToArray())
					DestroyNow(g);
			} finally {
				tearingDown = false;
			}
		}
	}

	public static class Time {
		internal static bool inFixedStep;
		static float frameDelta;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta * timeScaleAtFrame;
		public static float unscaledDeltaTime => frameDelta;
		/// <summary>
		/// time stays at the frame's value during fixed steps in this stub, whereas Unity's
		/// Time.time inside FixedUpdate returns fixedTime.
		/// </summary>
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		static float timeScaleAtFrame = 1f;

		internal static void BeginFrame(float delta) {
			frameDelta = delta;
			timeScaleAtFrame = timeScale;
			time += delta * timeScale;
			unscaledTime += delta;
			frameCount++;
		}

		internal static void Reset() {
			timeScale = timeScaleAtFrame = 1f;
			fixedDeltaTime = 0.02f;
			frameDelta = time = unscaledTime = 0f;
			frameCount = 0;
		}
	}
}
