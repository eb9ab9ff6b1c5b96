/*
 * Initializes the fullscreen, vsync and resolution preference objects once, in Start, on the
 * singleton.
 */
using UnityEngine;

public class VideoManager : SingletonBehaviour<VideoManager>
{
    public BoolPreferences fullscreen;
    public BoolPreferences vsync;
    public ResolutionPreferences resolution;

    private void Start()
    {
        fullscreen.Initialize();
        vsync.Initialize();
        resolution.Initialize();
    }
}
