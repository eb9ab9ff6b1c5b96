// Stand-in for the Unity engine: logging, application, preferences, screen, resources, scenes,
// events and the script attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
	}

	public static class Application {
		/// <summary>
		/// These values are fixed here: play mode, never the editor. Unity reports the real state.
		/// </summary>
		public static bool isPlaying => true;
		public static bool isEditor => false;
	}

	/// <summary>Preferences kept in memory for the run.</summary>
	public static class PlayerPrefs {
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int saveCount { get; private set; }
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		/// <summary>
		/// Unlike Unity, which writes preferences to disk, Save stores nothing; it only counts
		/// calls in saveCount.
		/// </summary>
		public static void Save() => saveCount++;
	}

	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		/// <summary>
		/// The new size takes effect at once here, while Unity applies a resolution change only
		/// after the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
		internal static void Reset() => SetResolution(1920, 1080, true);
		static Screen() => Reset();
	}

	public static class Cursor {
		public static bool visible { get; set; } = true;
	}

	public static class QualitySettings {
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Resources {
		/// <summary>A shader or material that is not there is a blank placeholder named by its path.</summary>
		public static T Load<T>(string path) where T : Object {
			if (typeof(T) == typeof(Shader)) return (T)(Object)Shader.Find(path);
			if (typeof(T) == typeof(Material)) return (T)(Object)new Material(Shader.Find(path)) { name = path };
			// Any other type loads as null here whatever the path, whereas Unity returns the asset
			// if a Resources folder holds it.
			return null;
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
			Engine.assets.OfType<T>().Concat(Engine.SceneComponents(typeof(T), true).OfType<T>()).Where(o => o).ToArray();
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
	}
	public sealed class ExecuteAlways : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class DisallowMultipleComponent : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class CreateAssetMenuAttribute : Attribute {
		public string fileName { get; set; }
		public string menuName { get; set; }
	}

	/// <summary>Finishes when SceneManager has activated its scene.</summary>
	public class AsyncOperation : YieldInstruction {
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
		internal string scene;
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
	}

	/// <summary>Scenes are the builders a host registers with Engine.AddScene.</summary>
	public static class SceneManager {
		static string active;
		static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

		/// <summary>The scene last loaded; named "" (an untitled scene) until the host loads one.</summary>
		public static Scene GetActiveScene() => new Scene { name = active };
		/// <summary>A name no host registered logs an error and loads nothing, as a scene missing from Unity's build settings.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			if (!Engine.scenes.ContainsKey(sceneName)) {
				Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			var op = new AsyncOperation { scene = sceneName };
			loading.Add(op);
			return op;
		}

		/// <summary>Called by Engine.Step: loads the first waiting scene whose activation is allowed.</summary>
		internal static void Activate() {
			AsyncOperation op = loading.FirstOrDefault();
			if (op == null || !op.allowSceneActivation) return;
			loading.Remove(op);
			Engine.UnloadScene(false);
			active = op.scene;
			Engine.Build(Engine.scenes[op.scene]);
			op.isDone = true;
		}

		internal static void Reset() {
			active = "";
			loading.Clear();
		}
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent {
		List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void Invoke() {
			foreach (UnityAction call in calls.ToArray()) call();
		}
	}
}
