// Stand-in for the Unity engine: renderers, materials, textures and the orthographic camera. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Shader : Object {
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>Every name finds a blank placeholder shader of that name.</summary>
		public static Shader Find(string name) {
			// Unity's Shader.Find returns null for a name it cannot find; here the result is never
			// null, and a repeated name returns the same cached instance.
			if (!found.TryGetValue(name, out Shader shader)) found[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	public class Texture : Object { }
	public class RenderTexture : Texture {
		/// <summary>The material last blitted into this texture.</summary>
		public Material blitMaterial;
	}
	public class Sprite : Object { }

	public static class Graphics {
		/// <summary>
		/// Unlike Unity, no pixels are copied: Blit only records the material on the destination,
		/// or null for the overload without one.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) => dest.blitMaterial = mat;
		public static void Blit(Texture source, RenderTexture dest) => dest.blitMaterial = null;
	}

	public class Material : Object {
		internal Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader { get; set; }

		public Material(Shader shader) {
			this.shader = shader;
			name = shader ? shader.name : "";
		}
		public Material(Material source) {
			if (source == null) return;
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		internal override Object CloneAsset() {
			var copy = (Material)base.CloneAsset();
			copy.properties = new Dictionary<string, object>(properties);
			return copy;
		}

		T Get<T>(string name) => properties.TryGetValue(name, out object v) ? (T)v : default;
		public void SetColor(string name, Color value) => properties[name] = value;
		public Color GetColor(string name) => Get<Color>(name);
		public void SetFloat(string name, float value) => properties[name] = value;
		public float GetFloat(string name) => Get<float>(name);
	}

	public class Renderer : Component {
		[System.NonSerialized] Material instance;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		/// <summary>This renderer's own copy of its shared material, made on first use.</summary>
		public Material material {
			get {
				if (instance == null || sharedMaterial != instance) sharedMaterial = instance = new Material(sharedMaterial);
				return instance;
			}
			set => sharedMaterial = instance = value;
		}
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}

	public class LineRenderer : Renderer {
		readonly List<Vector3> positions = new List<Vector3>();
		public int positionCount {
			get => positions.Count;
			set {
				while (positions.Count < value) positions.Add(Vector3.zero);
				if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
			}
		}
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}

	/// <summary>An orthographic camera looking down the z axis at its position.</summary>
	public class Camera : Behaviour {
		public static Camera main => Engine.SceneComponents(typeof(Camera), false).Cast<Camera>()
			.FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; } = Color.black;
		/// <summary>
		/// Both widths and both heights are always the whole screen here, whereas Unity scales them
		/// by the camera's viewport rect.
		/// </summary>
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public int scaledPixelWidth => Screen.width;
		public int scaledPixelHeight => Screen.height;

		Vector2 HalfView => new Vector2(orthographicSize * pixelWidth / pixelHeight, orthographicSize);

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 p = transform.position;
			Vector2 half = HalfView;
			return new Vector3(p.x + (position.x / pixelWidth * 2f - 1f) * half.x, p.y + (position.y / pixelHeight * 2f - 1f) * half.y, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = transform.position;
			Vector2 half = HalfView;
			return new Vector3(((position.x - p.x) / half.x + 1f) / 2f * pixelWidth, ((position.y - p.y) / half.y + 1f) / 2f * pixelHeight, position.z - p.z);
		}
	}
}
