using System;
using System.Collections;

/// <summary>
/// One side of an arena match: the user (as an ally), his record and his rank.
/// </summary>
public class ArenaUserInfo
{
	public AllyInfo ally;
	public bool isEnemy;
	public int win;
	public int matchCount;
	public int arenaPoint;
	public int consecutiveWin;
	public int rankingInList;

	/// <summary>
	/// Key 0 is the practice bot, which fights with a copy of the player's deck.
	/// </summary>
	public ArenaUserInfo(uint key)
	{
		ally = new AllyInfo();
		ally.Key = key;
		ally.Nickname = Root.Instance.UserInfo.Nickname;
		CharInfo[] deck = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos();
		for (int i = 0; i < deck.Length; ++i)
		{
			ally.GetDeck().GetCharInfos()[i] = deck[i] == null ? null : new CharInfo(deck[i]);
		}
		isEnemy = true;
	}

	public ArenaUserInfo(UserInfo userInfo, int rank)
	{
		ally = new AllyInfo();
		ally.Key = userInfo.Key;
		ally.Nickname = userInfo.Nickname;
		ally.arenaTitle = userInfo.ArenaTitle;
		ally.NationSkill = userInfo.NationSkill;
		rankingInList = rank;
	}

	public ArenaUserInfo(int rank, int point, AllyInfo ally)
	{
		this.ally = ally;
		rankingInList = rank;
		arenaPoint = point;
	}

	/// <summary>
	/// An arena rank row: an ally row with win, matchCount, arenaPoint and consecutiveWin.
	/// </summary>
	public ArenaUserInfo(Hashtable row, bool isEnemy)
	{
		ally = new AllyInfo(row, AllyInfo.AllyType.NORMAL);
		this.isEnemy = isEnemy;
		win = Convert.ToInt32(row["win"]);
		matchCount = Convert.ToInt32(row["matchCount"]);
		arenaPoint = Convert.ToInt32(row["arenaPoint"]);
		consecutiveWin = Convert.ToInt32(row["consecutiveWin"]);
	}
}
