using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the target scene once SceneSignal has shown the loading screen, reveals it and ends the
/// pause SceneSignal began. Lives on the SceneIndependent object so it survives the load.
/// </summary>
public class LoadManager : SingletonBehaviour<LoadManager>
{
	public void LoadNextScene(string sceneName) => StartCoroutine(Load(sceneName));

	IEnumerator Load(string sceneName) {
		AsyncOperation load = SceneManager.LoadSceneAsync(sceneName);
		while (!load.isDone) yield return null;

		if (TransitionController.Instance) {
			TransitionController.Instance.AnimateTransition(true, false);
			while (TransitionController.Instance.isRunning) yield return null;
		}

		TimeScaler.Instance?.Pause(false, false, false);
	}
}
