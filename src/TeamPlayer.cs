using System;
using UnityEngine;

namespace FenriVex.Teams {
	/// <summary>
	/// Puts its object in a team while enabled; OnTeamChange is raised when the team changes.
	/// </summary>
	public class TeamPlayer : MonoBehaviour {
		[SerializeField] private Team team;
		public event Action OnTeamChange;

		public Team currentTeam {
			get { return team; }
			set {
				if (team == value) { return; }
				OnDisable();
				team = value;
				if (isActiveAndEnabled) { OnEnable(); }
				OnTeamChange?.Invoke();
			}
		}

		void OnEnable() {
			if (team && !team.members.Contains(gameObject)) { team.members.Add(gameObject); }
		}

		void OnDisable() {
			if (team) { team.members.Remove(gameObject); }
		}
	}
}
