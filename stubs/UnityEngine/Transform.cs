// Stand-in for the Unity engine: Transform hierarchy and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Vector3 lossyScale => parentTransform == null ? localScale : Scale(parentTransform.lossyScale, localScale);
		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		public Vector3 right => rotation * new Vector3(1f, 0f, 0f);

		static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		static float Div(float a, float b) => b == 0f ? 0f : a / b;
		public Vector3 TransformPoint(Vector3 p) => position + rotation * Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Enumerates a copy of the child list, so reparenting children inside a foreach skips none
		/// of them, unlike Unity's live enumeration.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform newParent, bool worldPositionStays = true) {
			if (newParent == parentTransform) return;
			bool wasActive = go.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
			if (wasActive != go.activeInHierarchy) Engine.ActivationChanged(go, !wasActive);
		}

		internal virtual void CopyTo(Transform t) {
			t.localPosition = localPosition;
			t.localRotation = localRotation;
			t.localScale = localScale;
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition {
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
		/// <summary>
		/// Built from sizeDelta alone, so it matches Unity only while anchorMin equals anchorMax;
		/// Unity adds the parent's size across stretched anchors.
		/// </summary>
		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		internal override void CopyTo(Transform t) {
			base.CopyTo(t);
			if (t is RectTransform r) {
				r.sizeDelta = sizeDelta;
				r.pivot = pivot;
				r.anchorMin = anchorMin;
				r.anchorMax = anchorMax;
			}
		}
	}
}
