using FenriVex.Teams;
using UnityEngine;

/// <summary>
/// Finds the nearest enemy of its team within range.
/// </summary>
public class Targeter : MonoBehaviour {
	public float range = 10f;
	private TeamPlayer teamPlayer;

	/// <summary>
	/// The nearest enemy within range, or null.
	/// </summary>
	public GameObject Target {
		get {
			if (!teamPlayer || !teamPlayer.currentTeam) { return null; }
			GameObject nearest = null;
			float nearestSqr = range * range;
			foreach (GameObject enemy in teamPlayer.currentTeam.enemies) {
				float sqr = ((Vector2)(enemy.transform.position - transform.position)).sqrMagnitude;
				if (sqr <= nearestSqr) {
					nearestSqr = sqr;
					nearest = enemy;
				}
			}
			return nearest;
		}
	}

	void Awake() {
		teamPlayer = GetComponent<TeamPlayer>();
	}
}
