using System.Collections;

/// <summary>
/// The treasure island state TreasureIslandService.getTreasureIsland returns, as the window reads it.
/// </summary>
public class TreasureIslandInfo
{
	public Hashtable treasure;

	public void Set(Hashtable treasure)
	{
		this.treasure = treasure;
	}
}
