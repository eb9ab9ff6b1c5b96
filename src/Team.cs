using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenriVex.Teams {
	/// <summary>
	/// A team: the objects of its enabled TeamPlayers, and the teams it opposes.
	/// </summary>
	[CreateAssetMenu(fileName = "Team", menuName = "Team")]
	public class Team : ScriptableObject {
		public List<Team> opponents = new List<Team>();
		[NonSerialized] public List<GameObject> members = new List<GameObject>();

		public List<GameObject> enemies => opponents.SelectMany(t => t.members).ToList();
	}
}
