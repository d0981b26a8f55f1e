/*
 * Tallies what one clear produced: gold, gained character ids, item counts and killed monsters.
 * Reset clears it for the next run.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// What one clear brought, counted for the missions (CompletionHelper).
/// </summary>
public class PlayRecordInfo
{
	public uint clearDungeonID;
	public int ClearCount;
	public int ContinueCount;
	public int GainGold;
	List<uint> characterIDs = new List<uint>();
	Dictionary<uint, int> items = new Dictionary<uint, int>();
	List<uint> killedMonsterIDs = new List<uint>();

	/// <summary>
	/// ClearCount restarts at 1, not 0; the field stays 0 until Reset first runs.
	/// </summary>
	public void Reset()
	{
		clearDungeonID = 0;
		ClearCount = 1;
		ContinueCount = 0;
		GainGold = 0;
		ClearCharacterList();
		ClearItemList();
		killedMonsterIDs.Clear();
	}

	public void AddCharacter(uint id, int count = 1)
	{
		// Adds id count times; a count of 0 adds nothing, and a negative count makes
		// Enumerable.Repeat throw.
		characterIDs.AddRange(Enumerable.Repeat(id, count));
	}

	public void ClearCharacterList()
	{
		characterIDs.Clear();
	}

	/// <summary>
	/// The character ids gained, once per character, e.g. "100001,100001,100005".
	/// </summary>
	public string GetCharacterIDString()
	{
		return string.Join(",", characterIDs);
	}

	public void AddItem(uint id, int count = 1)
	{
		// held stays 0 for a new id, so AddItem(5, 2) followed by AddItem(5) leaves 3.
		int held;
		items.TryGetValue(id, out held);
		items[id] = held + count;
	}

	public void ClearItemList()
	{
		items.Clear();
	}

	public int CollectItemCount
	{
		// LINQ's int Sum is checked, so a total past int.MaxValue throws OverflowException.
		get { return items.Values.Sum(); }
	}

	public void AddKilledMonsterID(uint id)
	{
		killedMonsterIDs.Add(id);
	}
}
