/*
 * A Cinemachine extension that, after the Body stage of each pipeline run, replaces the camera's
 * raw position on every locked axis with that axis's fixed value. The Body stage's follow result
 * is kept only on unlocked axes.
 */
using System;
using UnityEngine;
using Cinemachine;

[ExecuteInEditMode]
[SaveDuringPlay]
[AddComponentMenu("")]
public class LockDimensions : CinemachineExtension
{
    /// <summary>
    /// Each axis has its own lock flag and value, and an unlocked axis passes through unchanged.
    /// </summary>
    [Serializable]
    public class LockedAxis
    {
        [Tooltip("Lock the camera at this Axis?")]
        public bool locked;
        [Tooltip("Lock the camera's axis to this value")]
        public float lockedPosition;
    }

    public LockedAxis X;
    public LockedAxis Y;
    public LockedAxis Z;

    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
        CinemachineCore.Stage stage,
        ref CameraState state,
        float deltaTime)
    {
        if (stage == CinemachineCore.Stage.Body)
        {
            var pos = state.RawPosition;
            if (X.locked)
                pos.x = X.lockedPosition;
            if (Y.locked)
                pos.y = Y.lockedPosition;
            if (Z.locked)
                pos.z = Z.lockedPosition;

            state.RawPosition = pos;
        }
    }

}
