/*
 * Forwards load and reload requests to the SceneSignal singleton, so UnityEvents on any object can
 * trigger them.
 */
using UnityEngine;

public class SceneSignalSender : MonoBehaviour
{
    public void Load(SceneField scene)
    {
        SceneSignal.Instance.Load(scene);
    }

    public void Load(string scene)
    {
        SceneSignal.Instance.Load(scene);
    }

    public void ReloadScene()
    {
        SceneSignal.Instance.ReloadScene();
    }
}
