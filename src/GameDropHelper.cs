using System.Collections.Generic;

/// <summary>
/// What a dungeon can drop, from the drop table.
/// </summary>
public static class GameDropHelper
{
	/// <summary>
	/// The item drops of the dungeon (drop rows of TYPE 8 and 10, whose values are enum ids with an
	/// optional ",count"), then the characters its monsters can drop. Each id once, in table order.
	/// </summary>
	public static List<uint> GetDropItemByDungeonID(uint dungeonID)
	{
		List<uint> items = new List<uint>();
		foreach (DataDropInfo dropInfo in DataDropInfo.GetDicDataDropInfo().Values)
		{
			if (dropInfo.GetTYPE() != 8 && dropInfo.GetTYPE() != 10)
				continue;
			if (dropInfo.GetDUNGEON_ID() == null || dropInfo.GetDUNGEON_ID().GetID() != dungeonID)
				continue;

			foreach (string value in dropInfo.GetRANDOM_VALUE().Split(';'))
			{
				uint id = GameHelper.GetItemIDByEnumID(value.Split(',')[0].Trim());
				if (id != 0 && !items.Contains(id))
				{
					items.Add(id);
				}
			}
		}

		foreach (uint id in GameHelper.GetMonstersByDungeonID(dungeonID).Keys)
		{
			if (!items.Contains(id))
			{
				items.Add(id);
			}
		}
		return items;
	}
}
