using System;
using System.Collections;

/// <summary>
/// Another player as the player knows him: an ally, a request, a recommended or found user.
/// </summary>
public class AllyInfo
{
	public enum AllyType
	{
		NORMAL,
		FIND,
		RECOMMEND,
		MERCENARY,
		EXOS,
	}

	/// <summary>
	/// Requests waiting for the player's answer; the bottom menu shows it as a badge.
	/// </summary>
	public static int newLableCount = 0;

	public uint Key;
	public uint AccountKey;
	public uint AllyKey;
	public string Nickname = string.Empty;
	public string Profile = string.Empty;
	public int Exp;
	public int arenaTitle;
	public int LastDungeonID;
	public EAllyStateType State = EAllyStateType.None;
	public AllyType AllyInfoType = AllyType.NORMAL;
	public DateTime LoginTime;
	public DateTime LastWithPlayTime;
	public DateTime CreateTime;
	public Hashtable NationSkill;
	/// <summary>
	/// Set while the ally fights beside the player in the battle being played.
	/// </summary>
	public bool IsSummonAlly;
	public int index;
	protected DeckInfo deck = new DeckInfo(0);

	public AllyInfo()
	{
	}

	/// <summary>
	/// An ally row (AllyService, UserService.findUser); mainCharacter is the row of its leader.
	/// </summary>
	public AllyInfo(Hashtable row, AllyType type)
	{
		AllyInfoType = type;
		Key = Convert.ToUInt32(row["userKey"]);
		AccountKey = row["accountKey"] == null ? Key : Convert.ToUInt32(row["accountKey"]);
		AllyKey = Convert.ToUInt32(row["allyKey"]);
		Nickname = Convert.ToString(row["nickname"]);
		Profile = Convert.ToString(row["profile"]);
		Exp = Convert.ToInt32(row["exp"]);
		arenaTitle = Convert.ToInt32(row["arenaTitle"]);
		LastDungeonID = Convert.ToInt32(row["lastDungeonID"]);
		State = (EAllyStateType)Convert.ToInt32(row["state"]);
		LoginTime = Convert.ToDateTime(row["loginTime"], System.Globalization.CultureInfo.InvariantCulture);
		LastWithPlayTime = Convert.ToDateTime(row["lastWithPlayTime"], System.Globalization.CultureInfo.InvariantCulture);
		NationSkill = row;
		Hashtable character = row["mainCharacter"] as Hashtable;
		if (character != null)
		{
			CharInfo charInfo = new CharInfo(Convert.ToUInt32(character["characterKey"]), 0);
			GameHelper.SetCharInfoByHashtable(charInfo, character);
			deck.GetCharInfos()[0] = charInfo;
		}
	}

	public virtual bool isExosAlly
	{
		get { return false; }
	}

	public int GetUserLevel()
	{
		return GameHelper.GetUserLevel(Exp);
	}

	public DeckInfo GetDeck()
	{
		return deck;
	}

	public CharInfo GetMainCharInfo()
	{
		return deck.GetCharInfo(0);
	}
}
