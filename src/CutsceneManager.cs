/*
 * Drives one active Cutscene at a time. Play starts a scene action as a coroutine and makes the
 * possessed target's CutsceneOverride active, Next advances by index, and EndCutscene clears
 * state, fires End and deactivates the override. Start fires when Play is called while no scene
 * action is running.
 */
using System;
using UnityEngine;

public class CutsceneManager : SingletonBehaviour<CutsceneManager>
{
    public Cutscene currentCutscene { get; private set; }
    public int sceneActionIndex { get; private set; }

    public bool isPlaying { get { return currentCutscene != null && currentCutscene.isPlaying; }}
    public bool cutsceneActive { get { return currentCutscene != null; }}

    public Action Start;
    public Action End;

    public void Play(Cutscene cutscene, Transform rootTransform, int index = 0)
    {
        // Stops any earlier scene action so two never run together.
        StopAllCoroutines();

        // Checked before currentCutscene changes, so Start fires again between scenes if the
        // previous scene action already finished.
        if (!isPlaying) { StartCutscene(); }

        CutsceneOverride playerCutsceneOverride = PossessTracker.currentTarget.GetComponent<CutsceneOverride>();
        if (playerCutsceneOverride) {
            playerCutsceneOverride.isActive = true;
        }

        currentCutscene = cutscene;
        sceneActionIndex = index;
        StartCoroutine(cutscene.ExecuteSceneAction(sceneActionIndex, rootTransform));
    }

    /// <summary>
    /// Plays the next scene in the current cutscene, or ends the cutscene after the last scene
    /// </summary>
    public void Next(Transform rootTransform) {
        if (currentCutscene == null) { return; }

        // Example: with 3 scene actions at index 2, 2 + 1 >= 3, so the cutscene ends instead of
        // playing index 3.
        if (sceneActionIndex + 1 >= currentCutscene.sceneActions.Length)
        {

            //  Stop Cutscene
            EndCutscene();
            return;
        }

        Play(currentCutscene, rootTransform, sceneActionIndex + 1);
    }

    public void StartCutscene()
    {
        Start?.Invoke();
    }

    public void EndCutscene()
    {
        if (currentCutscene == null)
        {
            return;
        }
        currentCutscene.EndCutscene();

        currentCutscene = null;
        sceneActionIndex = 0;
        StopAllCoroutines();

        // Invoked after state is cleared, so handlers see cutsceneActive as false.
        End?.Invoke();

        CutsceneOverride playerCutsceneOverride = PossessTracker.currentTarget.GetComponent<CutsceneOverride>();
        if (playerCutsceneOverride)
        {
            playerCutsceneOverride.StopMoving();
            playerCutsceneOverride.isActive = false;
        }
    }
}
