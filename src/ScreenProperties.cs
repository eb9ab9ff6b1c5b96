/*
 * Tracks whether a transform lies inside the main camera's screen, widened by a margin, and fires
 * EnterScreen or ExitScreen when that changes. The constructor subscribes Tick to the static
 * late-update event. The finalizer unsubscribes it, and Tick also unsubscribes itself once the
 * transform is destroyed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ScreenProperties : IUseGM_ClassUpdater
{
    Transform track;

    float r;

    public bool inScreen;

    public ScreenProperties(Transform trackTransform, float radius)
    {
        track = trackTransform;
        this.r = radius;
        GM_ClassUpdater.lateUpdater += Tick;
    }

    ~ScreenProperties()
    {
        GM_ClassUpdater.lateUpdater -= Tick;
    }

    public System.Action EnterScreen, ExitScreen;

    public void Tick()
    {
        // A destroyed track releases this tick, which the static event would otherwise keep for good.
        if (!track) { GM_ClassUpdater.lateUpdater -= Tick; return; }

        if (IsInScreenView(track.position, r))
        {
            // Events fire only on transitions; inScreen starts false, so the first tick inside the
            // view fires EnterScreen.
            if (!inScreen) { 
                EnterScreen?.Invoke();
            }
            inScreen = true;
        }
        else {
            if (inScreen) { ExitScreen?.Invoke(); }
            inScreen = false;
        }
    }

    public static bool IsInScreenView(Vector2 point, float radius = 0f)
    {
        Camera cam = Camera.main;
        Vector2 screenPoint = cam.WorldToScreenPoint(point);
        // The pixel margin is radius times the camera's orthographic height in world units; e.g.
        // radius 0.5 with orthographicSize 5 allows 5 pixels beyond each edge.
        float adjust = radius * (cam.orthographicSize * 2);

        // Points exactly on the widened border count as in view.
        if (screenPoint.x < -adjust || screenPoint.y < -adjust || screenPoint.x > Screen.width+adjust || screenPoint.y > Screen.height + adjust)
        {
            return false;
        }

        return true;
    }
}
