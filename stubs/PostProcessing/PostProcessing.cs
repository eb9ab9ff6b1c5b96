// Stand-in for Unity's Post Processing package (UnityEngine.Rendering.PostProcessing), with the
// engine's MaterialPropertyBlock and CommandBuffer: effects set properties and record blits, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class MaterialPropertyBlock {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetTexture(string name, Texture value) => values[name] = value;
		public void SetColor(string name, Color value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => Get<float>(name);
		T Get<T>(string name) => values.TryGetValue(name, out object v) ? (T)v : default;
	}
}

namespace UnityEngine.Rendering {
	public class CommandBuffer {
		/// <summary>Every blit recorded, in order.</summary>
		public readonly List<(RenderTexture source, RenderTexture destination, Material material)> blits = new List<(RenderTexture, RenderTexture, Material)>();
	}
}

namespace UnityEngine.Rendering.PostProcessing {
	public enum PostProcessEvent { BeforeTransparent, BeforeStack, AfterStack }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class PostProcessAttribute : Attribute {
		public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true) { }
	}

	public class PostProcessEffectSettings : ScriptableObject { }

	[Serializable]
	public class ParameterOverride<T> {
		/// <summary>
		/// Only value is kept here. The package's ParameterOverride also has overrideState, which
		/// this stub lacks.
		/// </summary>
		public T value;
		public static implicit operator T(ParameterOverride<T> parameter) => parameter.value;
	}

	[Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
	[Serializable] public sealed class ColorParameter : ParameterOverride<Color> { }
	[Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
	[Serializable] public sealed class TextureParameter : ParameterOverride<Texture> { }

	public abstract class PostProcessEffectRenderer<T> where T : PostProcessEffectSettings {
		/// <summary>The effect's settings; hosts set them before calling Render.</summary>
		public T settings { get; set; }
		public abstract void Render(PostProcessRenderContext context);
	}

	public class PropertySheet {
		public Material material { get; internal set; }
		public readonly MaterialPropertyBlock properties = new MaterialPropertyBlock();
	}

	public static class RuntimeUtilities {
		/// <summary>Records a blit through the sheet's material; the sheet's properties go with it.</summary>
		public static void BlitFullscreenTriangle(this CommandBuffer command, RenderTexture source, RenderTexture destination, PropertySheet propertySheet, int pass) =>
			command.blits.Add((source, destination, propertySheet.material));
	}

	public class PropertySheetFactory {
		readonly Dictionary<string, PropertySheet> sheets = new Dictionary<string, PropertySheet>();

		/// <summary>One sheet per shader, matched by shader name.</summary>
		public PropertySheet Get(Shader shader) {
			if (!sheets.TryGetValue(shader.name, out PropertySheet sheet)) sheets[shader.name] = sheet = new PropertySheet { material = new Material(shader) };
			return sheet;
		}
	}

	public class PostProcessRenderContext {
		public PropertySheetFactory propertySheets = new PropertySheetFactory();
		public CommandBuffer command = new CommandBuffer();
		public RenderTexture source;
		public RenderTexture destination;
	}
}
