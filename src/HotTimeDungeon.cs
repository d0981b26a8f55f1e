using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The event dungeons of the chat server's keep-alive (HotTime.Sync hands them over), by event
/// key.
/// </summary>
public static class HotTimeDungeon
{
	static List<GameDungeonInfo> events = new List<GameDungeonInfo>();

	/// <summary>
	/// Event rows (eventKey, battleAreaID, title, startTime, endTime) replace the last ones.
	/// </summary>
	public static void Sync(ArrayList rows)
	{
		events.Clear();
		foreach (Hashtable row in rows)
		{
			events.Add(new GameDungeonInfo(row));
		}
	}

	public static GameDungeonInfo GetEvent(uint eventKey)
	{
		return events.Find(e => e.eventKey == eventKey);
	}

	/// <summary>
	/// Fills list with the events open now.
	/// </summary>
	public static void GetCurrentEvents(ref List<GameDungeonInfo> list)
	{
		list.Clear();
		list.AddRange(events.Where(e => e.isValid));
	}

	public static bool isExist
	{
		get { return events.Any(e => e.isValid); }
	}

	/// <summary>
	/// Until the first open event ends.
	/// </summary>
	public static string remainTimeString
	{
		get
		{
			GameDungeonInfo info = events.Where(e => e.isValid).OrderBy(e => e.endTime).FirstOrDefault();
			return (info == null) ? string.Empty : info.remainTimeString;
		}
	}

	public static bool isEventDungeon(uint dungeonID)
	{
		return events.Any(e => e.dungeons.Exists(d => d.GetID() == dungeonID));
	}
}
