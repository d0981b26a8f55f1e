using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds the play state that outlives a scene (the battle, dungeon, arena, raid and tournament
/// being played, the cleared dungeons, the drops of the entered dungeon) and the few flags kept
/// on the device (contents opened for the first time, login kind, liked characters).
/// </summary>
public class GameDataManager
{
	private static GameDataManager instance;
	public static GameDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameDataManager();
			}
			return instance;
		}
	}

	private BattleInfo battleInfo = new BattleInfo();
	private DungeonInfo dungeonInfo = new DungeonInfo();
	private PlayRecordInfo playRecordInfo = new PlayRecordInfo();
	private ArenaInfo arenaInfo = new ArenaInfo();
	private RaidInfo.ZRaidInviteInfo raidInfo = new RaidInfo.ZRaidInviteInfo();
	private TournamentInfo tournamentInfo = new TournamentInfo();

	public HashSet<uint> clearedDungeonIDs = new HashSet<uint>();
	/// <summary>
	/// What the server drew on entering the dungeon, "dropInfoID,itemID,count" each.
	/// </summary>
	public List<string> dropInfos = new List<string>();
	public Dictionary<uint, DateTime> exosAllyPlayTimes = new Dictionary<uint, DateTime>();

	private HashSet<int> openContents = new HashSet<int>();
	private HashSet<uint> likes = new HashSet<uint>();
	private int loginKind;

	public BattleInfo GetBattleInfo() { return battleInfo; }
	public DungeonInfo GetDungeonInfo() { return dungeonInfo; }
	public PlayRecordInfo GetPlayRecordInfo() { return playRecordInfo; }
	public ArenaInfo GetArenaInfo() { return arenaInfo; }
	public RaidInfo.ZRaidInviteInfo GetRaidInfo() { return raidInfo; }
	public TournamentInfo GetTouramentInfo() { return tournamentInfo; }

	public void Load()
	{
		openContents = new HashSet<int>(Split(PlayerPrefs.GetString("GameData_OpenContents", string.Empty)).Select(int.Parse));
		likes = new HashSet<uint>(Split(PlayerPrefs.GetString("GameData_Like", string.Empty)).Select(uint.Parse));
		loginKind = PlayerPrefs.GetInt("GameData_LoginKind", 0);
	}

	public void Save()
	{
		PlayerPrefs.SetString("GameData_OpenContents", string.Join(",", openContents));
		PlayerPrefs.SetString("GameData_Like", string.Join(",", likes));
		PlayerPrefs.SetInt("GameData_LoginKind", loginKind);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Forgets the play state and the kept flags, as for a new account.
	/// </summary>
	public void Reset()
	{
		battleInfo = new BattleInfo();
		dungeonInfo = new DungeonInfo();
		playRecordInfo = new PlayRecordInfo();
		arenaInfo = new ArenaInfo();
		raidInfo = new RaidInfo.ZRaidInviteInfo();
		tournamentInfo = new TournamentInfo();
		clearedDungeonIDs.Clear();
		dropInfos.Clear();
		exosAllyPlayTimes.Clear();
		openContents.Clear();
		likes.Clear();
		loginKind = 0;
		Save();
	}

	public void SettingClearedDungeonIDs(Hashtable result)
	{
		clearedDungeonIDs = new HashSet<uint>(Split((string)result["clearedDungeonIDs"]).Select(uint.Parse));
	}

	public void AddClearedDungeonID(uint id)
	{
		clearedDungeonIDs.Add(id);
	}

	public void SettingDropInfosByEnterDungeon(Hashtable result)
	{
		dropInfos.Clear();
		ArrayList list = result["dropInfos"] as ArrayList;
		if (list != null)
		{
			foreach (object dropInfo in list)
			{
				dropInfos.Add(dropInfo.ToString());
			}
		}
	}

	/// <summary>
	/// The drops drawn on entering, sent back with the clear so the server can match them.
	/// </summary>
	public string GetSibalsakiString()
	{
		return string.Join(";", dropInfos);
	}

	public void UpdateExosAllyPlayTime(uint characterID)
	{
		exosAllyPlayTimes[characterID] = TimeHelper.GetServerCurrentTime();
	}

	public bool IsLike(uint characterKey)
	{
		return likes.Contains(characterKey);
	}

	public bool IsOpenContents(int contents)
	{
		return openContents.Contains(contents);
	}

	public void SetOpenContents(int contents, bool open)
	{
		if (open)
		{
			openContents.Add(contents);
		}
		else
		{
			openContents.Remove(contents);
		}
	}

	public void SetLoginKind(int kind)
	{
		loginKind = kind;
	}

	private static IEnumerable<string> Split(string text)
	{
		return (text ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
	}
}
