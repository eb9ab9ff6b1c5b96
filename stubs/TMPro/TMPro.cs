// Stand-in for Unity's TextMesh Pro package (TMPro): text, rich-text stripping and a plain monospace
// layout (each character fontSize * 0.5 wide, lines fontSize * 1.2 high, words wrapped at the width).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {
	/// <summary>Horizontal flags in the low byte (Left 1, Center 2), vertical in the next (Top 0x100, Middle 0x200).</summary>
	public enum TextAlignmentOptions { TopLeft = 0x101, Center = 0x202 }

	public class TMP_Text : Graphic {
		static readonly Regex Tag = new Regex("</?(#[0-9a-f]+|[a-z-]+(=[^<>]*)?)>", RegexOptions.IgnoreCase);

		public string text = "";
		public float fontSize = 36;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
		/// <summary>The laid-out text's extent in local space, as of the last ForceMeshUpdate.</summary>
		public Bounds bounds { get; private set; }

		public void SetText(string text) => this.text = text;

		/// <summary>The text without rich-text tags; a br tag becomes a line break.</summary>
		public string GetParsedText() => Parse(text);

		static string Parse(string s) => Tag.Replace(s, m => m.Groups[1].Value.ToLowerInvariant() == "br" ? "\n" : "");

		/// <summary>Width of the text unwrapped, height of the text wrapped at width.</summary>
		public Vector2 GetPreferredValues(string text, float width, float height) {
			string parsed = Parse(text);
			return new Vector2(Widest(Lines(parsed, float.PositiveInfinity)), Lines(parsed, width).Count * fontSize * 1.2f);
		}

		/// <summary>Lays the text out in its RectTransform (wrapped at its width) and updates bounds.</summary>
		public void ForceMeshUpdate() {
			RectTransform rt = transform as RectTransform;
			Vector2 box = rt ? Size(rt) : Vector2.zero;
			List<float> lines = Lines(GetParsedText(), rt ? box.x : float.PositiveInfinity);
			Vector2 size = new Vector2(Widest(lines), lines.Count * fontSize * 1.2f);
			if (lines.Count == 0) { bounds = new Bounds(); return; }
			int h = (int)alignment & 0xFF, v = (int)alignment & 0xFF00;
			Vector2 pivot = rt ? rt.pivot : new Vector2(0, 1);
			float x = -pivot.x * box.x + size.x / 2 + (h == 1 ? 0 : h == 2 ? 0.5f : 1) * (box.x - size.x);
			float y = (1 - pivot.y) * box.y - size.y / 2 - (v == 0x100 ? 0 : v == 0x200 ? 0.5f : 1) * (box.y - size.y);
			bounds = new Bounds(new Vector3(x, y, 0), new Vector3(size.x, size.y, 0));
		}

		/// <summary>Rect size: the parent's size across the anchors plus sizeDelta.</summary>
		static Vector2 Size(RectTransform rt) {
			RectTransform parent = rt.parent as RectTransform;
			Vector2 p = parent ? Size(parent) : Vector2.zero;
			Vector2 span = rt.anchorMax - rt.anchorMin;
			return rt.sizeDelta + new Vector2(p.x * span.x, p.y * span.y);
		}

		static float Widest(List<float> lines) {
			float w = 0;
			foreach (float l in lines) w = Math.Max(w, l);
			return w;
		}

		/// <summary>Widths of the lines the text makes, words wrapped greedily at width (longer words split).</summary>
		List<float> Lines(string s, float width) {
			List<float> lines = new List<float>();
			if (s.Length == 0) return lines;
			float cw = fontSize * 0.5f;
			int max = float.IsInfinity(width) ? int.MaxValue : Math.Max(1, (int)(width / cw + 1e-4f));
			foreach (string paragraph in s.Split('\n')) {
				int n = 0;
				bool first = true;
				foreach (string word in paragraph.Split(' ')) {
					int len = word.Length;
					if (!first && n + 1 + len <= max) { n += 1 + len; continue; }
					if (!first) lines.Add(n * cw);
					first = false;
					for (; len > max; len -= max) lines.Add(max * cw);
					n = len;
				}
				lines.Add(n * cw);
			}
			return lines;
		}
	}

	public class TextMeshProUGUI : TMP_Text { }
}
