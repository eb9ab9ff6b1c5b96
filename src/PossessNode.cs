/// <summary>
/// One link of a possession chain: the body, who possesses it and the node control came from.
/// </summary>
public class PossessNode {
	public PossessBody body;
	public Possessor possessor;
	public PossessNode parent;

	public PossessNode Root => parent == null ? this : parent.Root;
}
