using System;
using FenriVex.Teams;
using UnityEngine;

/// <summary>
/// A body player control can move into; active while it is the one under player control.
/// </summary>
public class PossessBody : ActionableBehaviour {
	public bool allowPossessByInstanciator;
	public event Action<Possessor> ExitPossession;

	public PossessNode node { get; private set; }
	public DuoController controller { get; private set; }
	private TeamPlayer ownTeamPlayer;
	private Team ownTeam;

	public override bool isActive => PossessTracker.currentTarget == transform;
	/// <summary>
	/// The root possessor's TeamPlayer while under control, else this body's own.
	/// </summary>
	public TeamPlayer teamPlayer => isActive ? node.Root.possessor.teamPlayer : ownTeamPlayer;

	void Awake() {
		// A body with its own Possessor (the player's) is possessed by it from the start.
		node = new PossessNode { body = this, possessor = GetComponent<Possessor>() };
		controller = GetComponent<DuoController>();
		ownTeamPlayer = GetComponent<TeamPlayer>();
		Entity entity = GetComponent<Entity>();
		if (entity) { entity.death += e => Exit(); }
	}

	void Start() {
		controller.controls.Exit.Enter += Exit;
	}

	/// <summary>
	/// Takes player control for the possessor, below the node of the body control leaves, and
	/// joins the team of the chain's root.
	/// </summary>
	public void Possess(Possessor possessor, PossessNode parent) {
		node.parent = parent;
		node.possessor = possessor;
		TeamPlayer leader = node.Root.possessor.teamPlayer;
		if (ownTeamPlayer) {
			ownTeam = ownTeamPlayer.currentTeam;
			if (leader) { ownTeamPlayer.currentTeam = leader.currentTeam; }
		}
		controller.SetPController(true);
		PossessTracker.currentTarget = transform;
	}

	/// <summary>
	/// Hands control back to the body it came from; the body at the top of the chain stays.
	/// </summary>
	public void Exit() {
		if (!isActive || node.parent == null) { return; }
		ExitPossession?.Invoke(node.possessor);

		PossessBody previous = node.parent.body;
		node.parent = null;
		controller.SetPController(false);
		if (ownTeamPlayer) { ownTeamPlayer.currentTeam = ownTeam; }

		previous.controller.SetPController(true);
		PossessTracker.currentTarget = previous.transform;
	}
}
