/// <summary>
/// The player's arena history.
/// </summary>
public class ArenaRecord
{
	public int totalMatchCount;
}
