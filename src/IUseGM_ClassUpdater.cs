/// <summary>
/// A plain class ticked through GM_ClassUpdater's events.
/// </summary>
public interface IUseGM_ClassUpdater {
	void Tick();
}
