/*
 * When the possessed object's rigidbody enters this trigger and its Entity travels rooms, makes
 * setCamera the live virtual camera: the new camera takes the old camera's priority, and the old
 * camera is zeroed and deactivated. It can also freeze time until the brain finishes blending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class CameraSwitch : MonoBehaviour
{
    public bool pauseUntilTransitionEnds = true;
    public CinemachineVirtualCamera setCamera;

    void SetVirtualCamera(CinemachineVirtualCamera camera)
    {
        if (camera == CameraProperties.currentVirtualCamera)
            return;

        // The priority is read before it is zeroed, so the new camera inherits the exact value.
        int priority = CameraProperties.currentVirtualCamera.Priority;

        CameraProperties.currentVirtualCamera.Priority = 0;
        CameraProperties.currentVirtualCamera.gameObject.SetActive(false);

        camera.gameObject.SetActive(true);
        camera.Priority = priority;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.attachedRigidbody.gameObject == PossessTracker.currentTarget.gameObject)
        {
            Entity entity = collision.attachedRigidbody.gameObject.GetComponent<Entity>();

            if (!entity)
                return;

            if (!entity.travelsRooms)
                return;

            SetVirtualCamera(setCamera);

            if (pauseUntilTransitionEnds)
                StartCoroutine(Pause());
        }
    }

    IEnumerator Pause()
    {
        // Waits one frame so the brain can begin its blend before IsBlending is polled; yield
        // return null keeps resuming each frame even with time scale 0.
        yield return 0;
        TimeScaleEffect.Instance.enabled = false;
        Time.timeScale = 0;

        while (CameraProperties.cinemachineBrain.IsBlending)
            yield return null;

        TimeScaleEffect.Instance.enabled = true;

        Time.timeScale = 1;
    }
}
