using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The wave battle (10.PlayWaveBattle) being played and what it brought.
/// </summary>
public class BattleInfo
{
	public uint ID;
	public DeckInfo deckInfo;
	public AllyInfo AllyInfo;
	public GameDungeonInfo gameDungeonInfo;
	public int resultRatingPoint;
	public int bestRatingPoint;
	public int ContinueCount;
	public int retryCount;
	/// <summary>
	/// Gold the waves dropped; the battle adds to it.
	/// </summary>
	public int WaveClearGold;
	public int UserExp;
	public int CharacterExp;
	List<KeyValuePair<uint, int>> serverRewards = new List<KeyValuePair<uint, int>>();
	List<KeyValuePair<uint, int>> resultRewards = new List<KeyValuePair<uint, int>>();

	public DataDungeon DataDungeon
	{
		get { return DataDungeon.GetByID(ID); }
	}

	/// <summary>
	/// The exp each character of the deck gets for the clear.
	/// </summary>
	public int dropCharacterExp
	{
		get { return DataDungeon.GetCLEAR_EXP(); }
	}

	public void Enter(uint dungeonID, DeckInfo deckInfo, AllyInfo allyInfo, GameDungeonInfo gameDungeonInfo)
	{
		Reset();
		ID = dungeonID;
		this.deckInfo = deckInfo;
		AllyInfo = allyInfo;
		this.gameDungeonInfo = gameDungeonInfo;
		bestRatingPoint = Root.Instance.UserInfo.GetDungeonRating(GameHelper.GetNormalDungeonIndex(dungeonID));
	}

	public void Reset()
	{
		resultRatingPoint = 0;
		ContinueCount = 0;
		retryCount = 0;
		WaveClearGold = 0;
		UserExp = 0;
		CharacterExp = 0;
		ClearServerRewards();
		resultRewards.Clear();
	}

	/// <summary>
	/// The deck's characters as "key,exp;key,exp"; without exceptMaxLevel a character at its max
	/// level is listed too.
	/// </summary>
	public static string GetCharactersKeyString(int exp, bool exceptMaxLevel = false)
	{
		IEnumerable<CharInfo> charInfos = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos().Where(c => c != null && !(exceptMaxLevel && c.IsMaxLevel));
		return string.Join(";", charInfos.Select(c => c.Key + "," + exp));
	}

	/// <summary>
	/// The rewards the clear reply gave, in its order.
	/// </summary>
	public void ClearServerRewards()
	{
		serverRewards.Clear();
	}

	public void AddServerReward(uint id, int count)
	{
		serverRewards.Add(new KeyValuePair<uint, int>(id, count));
	}

	/// <summary>
	/// The shell game's chests, set when the battle is won.
	/// </summary>
	public void AddBattleResultReward(uint id, int count)
	{
		resultRewards.Add(new KeyValuePair<uint, int>(id, count));
	}

	public uint GetBattleResultRewardIDByIndex(int index)
	{
		return resultRewards[index].Key;
	}

	public int GetBattleResultRewardCountByIndex(int index)
	{
		return resultRewards[index].Value;
	}

	/// <summary>
	/// Adds the gold of the dungeon's waves, all beaten: the RANDOM_VALUE of its drop rows of TYPE 11.
	/// </summary>
	public void AddWaveClearGold()
	{
		foreach (DataDropInfo row in DataDropInfo.GetDicDataDropInfo().Values.Where(r => r.GetTYPE() == 11 && r.GetDUNGEON_ID().GetID() == ID))
			WaveClearGold += int.Parse(row.GetRANDOM_VALUE());
	}

	/// <summary>
	/// Whether a drop the server drew on entering came from a monster row (TYPE 0 or 1); the
	/// others are the reward rows' draws, the shell game's first chest.
	/// </summary>
	public static bool IsMonsterDrop(string dropInfo)
	{
		return DataDropInfo.GetByID(uint.Parse(dropInfo.Split(',')[0])).GetTYPE() <= 1;
	}

	/// <summary>
	/// What the monsters dropped: the monster rows' drops the server drew on entering,
	/// "dropInfoID,itemID,count".
	/// </summary>
	string[] GetMonsterReward(int index)
	{
		return GameDataManager.Instance.dropInfos.Where(IsMonsterDrop).ElementAt(index).Split(',');
	}

	public int GetBattleMonsterRewardCount()
	{
		return GameDataManager.Instance.dropInfos.Count(IsMonsterDrop);
	}

	public uint GetBattleMonsterRewardIDByIndex(int index)
	{
		return uint.Parse(GetMonsterReward(index)[1]);
	}

	public int GetBattleMonsterRewardCountByIndex(int index)
	{
		return int.Parse(GetMonsterReward(index)[2]);
	}

	/// <summary>
	/// The waves' gold and the gold the monsters dropped.
	/// </summary>
	public int GetTotalClearGold()
	{
		int gold = WaveClearGold;
		for (int i = 0; i < GetBattleMonsterRewardCount(); ++i)
		{
			if (GameHelper.GetBattleRewardTypeByID(GetBattleMonsterRewardIDByIndex(i)) == EBattleRewardType.Gold)
			{
				gold += GetBattleMonsterRewardCountByIndex(i);
			}
		}
		return gold;
	}
}
