using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An event (hot time) dungeon: a battle area open for a while, entered a limited number of times
/// a day.
/// </summary>
public class GameDungeonInfo
{
	public uint eventKey;
	public uint battleAreaID;
	public string title;
	public DateTime startTime;
	public DateTime endTime;
	public List<DataDungeon> dungeons = new List<DataDungeon>();

	/// <summary>
	/// An event row: eventKey, battleAreaID, title, startTime, endTime.
	/// </summary>
	public GameDungeonInfo(Hashtable row)
	{
		eventKey = Convert.ToUInt32(row["eventKey"]);
		battleAreaID = Convert.ToUInt32(row["battleAreaID"]);
		title = Convert.ToString(row["title"]);
		startTime = Convert.ToDateTime(row["startTime"], System.Globalization.CultureInfo.InvariantCulture);
		endTime = Convert.ToDateTime(row["endTime"], System.Globalization.CultureInfo.InvariantCulture);
		GameHelper.GetDungeonByBattleAreaID(battleAreaID, ref dungeons);
	}

	public DataBattleArea battleAreaData
	{
		get { return DataBattleArea.GetByID(battleAreaID); }
	}

	public bool isValid
	{
		get
		{
			DateTime now = TimeHelper.GetServerCurrentTime();
			return battleAreaData != null && dungeons.Count > 0 && startTime <= now && now < endTime;
		}
	}

	int maxCount
	{
		get { return dungeons.Count == 0 ? 0 : dungeons[0].GetENTER_COUNT(); }
	}

	/// <summary>
	/// Entries left today; a paid reset gives the day's entries again.
	/// </summary>
	public int remainCount
	{
		get { return Math.Max(0, maxCount - Root.Instance.UserInfo.GetDungeonEnterCount((int)battleAreaID)); }
	}

	public string remainCountString
	{
		get { return remainCount + "/" + maxCount; }
	}

	public float remainTimeRatio
	{
		get { return (float)((endTime - TimeHelper.GetServerCurrentTime()).TotalSeconds / (endTime - startTime).TotalSeconds); }
	}

	public string remainTimeString
	{
		get { return TimeHelper.GetDiffTimeToCurrentTimeAnGetString(endTime); }
	}
}
