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
	/// What the monsters dropped: the drops the server drew on entering, "dropInfoID,itemID,count".
	/// </summary>
	string[] GetMonsterReward(int index)
	{
		return GameDataManager.Instance.dropInfos[index].Split(',');
	}

	public int GetBattleMonsterRewardCount()
	{
		return GameDataManager.Instance.dropInfos.Count;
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
