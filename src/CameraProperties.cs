/*
 * Gives static access to the Cinemachine brain on the main camera, the virtual camera it currently
 * has live, and the target group on that camera. Awake must run before the getters are used,
 * because they read the brain it stores. Each lookup caches the last component it found and calls
 * GetComponent again only when the live camera's GameObject changes.
 */
using UnityEngine;
using Cinemachine;

public class CameraProperties : SingletonBehaviour<CameraProperties>
{
    public static CinemachineBrain cinemachineBrain;
    static CinemachineVirtualCamera _currentVCamera;
    static CinemachineTargetGroup _currentTGroup;

    public static CinemachineVirtualCamera currentVirtualCamera
    {
        get
        {
            return GetCurrentVirtualCamera();
        }
    }

    public static CinemachineTargetGroup currentTargetGroup
    {
        get
        {
            return GetCurrentTargetGroup();
        }
    }

    new void Awake()
    {
        base.Awake();

        cinemachineBrain = Camera.main.GetComponent<CinemachineBrain>();
    }

    private static CinemachineVirtualCamera GetCurrentVirtualCamera()
    {
        var currentCamera = cinemachineBrain.ActiveVirtualCamera?.VirtualCameraGameObject;

        // With no live camera, the last cached camera is returned unchanged, which may be null.
        if (currentCamera)
            if (!_currentVCamera || currentCamera != _currentVCamera.gameObject)
                _currentVCamera = currentCamera.GetComponent<CinemachineVirtualCamera>();

        return _currentVCamera;

    }

    private static CinemachineTargetGroup GetCurrentTargetGroup()
    {
        // Returns null when there is no current virtual camera or it is disabled, so callers must
        // check the result.
        if (currentVirtualCamera == null || !currentVirtualCamera.isActiveAndEnabled) return null;

        var currentGroup = currentVirtualCamera?.gameObject;

        if (currentGroup)
            if (!_currentTGroup || currentGroup != _currentTGroup.gameObject)
                _currentTGroup = currentVirtualCamera.GetComponent<CinemachineTargetGroup>();

        return _currentTGroup;
    }
}
