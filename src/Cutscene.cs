/*
 * Holds an ordered list of scene actions and plays one as a coroutine. Playing walks the possessed
 * target's CutsceneOverride to a point for at most one unscaled second, then turns its sprite
 * toward the root. isPlaying is true while that coroutine runs and is cleared when it finishes or
 * when EndCutscene is called.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Cutscene
{
    public bool isPlaying { get; private set; }
    public bool hasScenes { get { return sceneActions.Length != 0 ; } }
    public SceneAction[] sceneActions = new SceneAction[1];
    [System.Serializable]
    public class SceneAction
    {
        public string name;
        public Vector2 playerPosition = new Vector2(2, 0);
        public bool pivotPlayerPositionFromRoot = true;

        /// <summary>
        /// The (2, 0) initializer above is replaced here with (-2, 0); the other constructors take
        /// the position from their argument.
        /// </summary>
        public SceneAction()
        {
            playerPosition = new Vector2(-2, 0);
            pivotPlayerPositionFromRoot = true;
        }

        public SceneAction(string sceneActionName, Vector2 playerPos, bool pivotFromRoot) {
            name = sceneActionName;
            playerPosition = playerPos;
            pivotPlayerPositionFromRoot = pivotFromRoot;
        }

        public SceneAction(Vector2 playerPos, bool pivotFromRoot)
        {
            playerPosition = playerPos;
            pivotPlayerPositionFromRoot = pivotFromRoot;
        }
    }

    /// <summary>
    /// Looks up sceneActions[index], which throws for an index outside the array, and yields the
    /// other overload so it runs to completion inside this coroutine.
    /// </summary>
    public IEnumerator ExecuteSceneAction(int index, Transform rootTransform) { yield return ExecuteSceneAction(sceneActions[index], rootTransform); }
    public IEnumerator ExecuteSceneAction(SceneAction sceneAction, Transform rootTransform)
	{
		CutsceneOverride playerCutsceneOverride = PossessTracker.currentTarget.GetComponent<CutsceneOverride>();
        isPlaying = true;

        Vector2 playerPosition = sceneAction.playerPosition;
        // Example: playerPosition (-2, 0) with the root at (5, 1) gives a target of (3, 1); with
        // pivot false the value is used as a world position.
        if (sceneAction.pivotPlayerPositionFromRoot) {
            playerPosition = playerPosition + rootTransform.position2D();
        }

        if (playerCutsceneOverride) {
            playerCutsceneOverride.MoveToPoint(playerPosition, true);
            float walkTime = 1;
            float t = 0;
            // Unscaled time keeps the one-second limit independent of time scale; once it runs
            // out, StopMoving cuts off any unfinished walk.
            while (t < walkTime && playerCutsceneOverride.isMoving) {
                t += Time.unscaledDeltaTime;
                yield return null;
            }
            playerCutsceneOverride.StopMoving();

            SpriteSelectiveMirrorer mirrorer = playerCutsceneOverride.GetComponent<SpriteSelectiveMirrorer>();
            mirrorer?.ForceDirection(mirrorer.transform.position.DirectionTowards(rootTransform.position));
        }

        isPlaying = false;
    }
    public void EndCutscene() {
        isPlaying = false;
    }
}
