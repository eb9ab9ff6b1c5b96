// Stand-in for Unity's Cinemachine package: virtual cameras chosen by priority, a brain that follows
// the live one and reports blends, and the extension pipeline (no damping, lens or noise).
using System;
using UnityEngine;

namespace Cinemachine {
	public sealed class SaveDuringPlayAttribute : Attribute { }

	public static class CinemachineCore {
		public enum Stage { Body, Aim, Noise, Finalize }
	}

	public struct CameraState {
		public Vector3 RawPosition;
	}

	public interface ICinemachineCamera {
		GameObject VirtualCameraGameObject { get; }
	}

	public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera {
		static int enableCount;
		internal int enabledOrder;
		int updatedFrame = -1;

		public int Priority = 10;
		public Transform Follow;
		public GameObject VirtualCameraGameObject => this ? gameObject : null;

		/// <summary>Among equal priorities the camera enabled last wins.</summary>
		protected virtual void OnEnable() => enabledOrder = ++enableCount;

		protected virtual void LateUpdate() => UpdateCameraState();

		/// <summary>Once a frame: start from Follow (or here), run the extensions per stage, land on the transform.</summary>
		internal void UpdateCameraState() {
			if (updatedFrame == Time.frameCount) return;
			updatedFrame = Time.frameCount;
			CameraState state = new CameraState { RawPosition = Follow ? Follow.position : transform.position };
			CinemachineExtension[] extensions = GetComponents<CinemachineExtension>();
			for (CinemachineCore.Stage stage = CinemachineCore.Stage.Body; stage <= CinemachineCore.Stage.Finalize; stage++)
				foreach (CinemachineExtension e in extensions)
					if (e.enabled) e.InvokePostPipelineStageCallback(this, stage, ref state, Time.deltaTime);
			transform.position = state.RawPosition;
		}
	}

	public class CinemachineVirtualCamera : CinemachineVirtualCameraBase { }

	public class CinemachineTargetGroup : MonoBehaviour { }

	public abstract class CinemachineExtension : MonoBehaviour {
		internal void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
			=> PostPipelineStageCallback(vcam, stage, ref state, deltaTime);

		protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);
	}

	public class CinemachineBrain : MonoBehaviour {
		/// <summary>Seconds of unscaled time a change of live camera counts as blending.</summary>
		public float blendTime = 2;
		CinemachineVirtualCameraBase live;
		float blendLeft;

		/// <summary>The active and enabled virtual camera of highest priority.</summary>
		public ICinemachineCamera ActiveVirtualCamera { get { Track(); return live; } }
		public bool IsBlending { get { Track(); return blendLeft > 0; } }

		/// <summary>Finds the live camera; a change from another camera starts a blend.</summary>
		void Track() {
			CinemachineVirtualCameraBase best = null;
			foreach (CinemachineVirtualCameraBase c in FindObjectsOfType<CinemachineVirtualCameraBase>())
				if (c.isActiveAndEnabled && (!best || c.Priority > best.Priority || c.Priority == best.Priority && c.enabledOrder > best.enabledOrder))
					best = c;
			if (live && best != live) blendLeft = blendTime;
			live = best;
		}

		void LateUpdate() {
			blendLeft -= Time.unscaledDeltaTime;
			Track();
			if (!live) return;
			live.UpdateCameraState();
			Vector3 p = live.transform.position;
			transform.position = new Vector3(p.x, p.y, transform.position.z);
		}
	}
}
