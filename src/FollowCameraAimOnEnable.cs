/*
 * Sets the virtual camera's Follow to the object tagged TargetGroup at Awake, OnEnable or Start,
 * depending on the flags. Each flag that is set repeats the tag lookup.
 */
using Cinemachine;
using UnityEngine;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public class FollowCameraAimOnEnable : MonoBehaviour
{
    public bool onAwake;
    public bool onEnable;
    public bool onStart;

    CinemachineVirtualCamera camera;
    void Awake()
    {
        camera = GetComponent<CinemachineVirtualCamera>();
        if (onAwake)
            camera.Follow = GameObject.FindGameObjectWithTag("TargetGroup").transform;
    }

    

    /// <summary>
    /// OnEnable also runs right after Awake on first activation, so with onAwake and onEnable both
    /// set, the lookup runs twice.
    /// </summary>
    private void OnEnable()
    {
        if(onEnable)
            camera.Follow = GameObject.FindGameObjectWithTag("TargetGroup").transform;
    }

    private void Start()
    {
        if (onStart)
            camera.Follow = GameObject.FindGameObjectWithTag("TargetGroup").transform;
    }
}
