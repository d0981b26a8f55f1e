using System.Collections.Generic;

/// <summary>
/// The dungeon (10.PlayDungeon) being played: which, with which ally, and what was picked up.
/// </summary>
public class DungeonInfo
{
	public uint dungeonID;
	public AllyInfo allyInfo;
	public List<ItemInfo> items = new List<ItemInfo>();

	public void Enter(uint dungeonID, AllyInfo allyInfo)
	{
		this.dungeonID = dungeonID;
		this.allyInfo = allyInfo;
		items.Clear();
	}

	public ItemInfo GetItem(int index)
	{
		return items[index];
	}
}
