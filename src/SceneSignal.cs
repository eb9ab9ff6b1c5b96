/*
 * Singleton that loads scenes through a loading screen. Load and ReloadScene start a coroutine
 * that records the current scene name and begins loading the loading screen with activation held
 * back. When a TransitionController exists, it pauses time and plays the outgoing transition. It
 * then lets the loading screen open and hands the target scene to LoadManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSignal : SingletonBehaviour<SceneSignal>
{
    [HideInInspector]
    public string lastScene;

    public StringReference loadingScreen;

    private void Awake()
    {
        base.Awake();
    }

    IEnumerator LoadTransition(string nextScene)
    {
        lastScene = SceneManager.GetActiveScene().name;
        AsyncOperation asyncLoadScreen = SceneManager.LoadSceneAsync(loadingScreen);

        // Holding activation lets the transition finish before the loading screen replaces the
        // scene.
        asyncLoadScreen.allowSceneActivation = false;

        if (TransitionController.Instance)
        {
            TimeScaler.Instance?.Pause(true, false, false);
            TransitionController.Instance.AnimateTransition(false, false);
            while (TransitionController.Instance.isRunning)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        asyncLoadScreen.allowSceneActivation = true;

        while (!asyncLoadScreen.isDone)
        {
            yield return null;
        }

        // Runs only after the loading screen scene has fully loaded.
        LoadManager.Instance.LoadNextScene(nextScene);
    }

    public void Load(SceneField scene) {

        LoadProcess((string)scene);
    }

    public void Load(string scene)
    {

        LoadProcess(scene);
    }

    void LoadProcess(string scene) {
        StartCoroutine(LoadTransition(scene));
    }

    public void ReloadScene() {
        Load(SceneManager.GetActiveScene().name);
    }
}
