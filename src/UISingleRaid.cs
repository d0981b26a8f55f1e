using UnityEngine;
using System.Collections;

/// <summary>
/// The single raid window ("SingleRaid"): the raid dungeon and the party of the current deck;
/// Start enters the dungeon and loads the raid scene without the battle server.
/// </summary>
public class UISingleRaid : UIManager
{
	/// <summary>
	/// The characters of one party line.
	/// </summary>
	public class RaidPartyInfo
	{
		public CharInfo[] charInfos = new CharInfo[5];
	}

	public UIRaidPartySlot partySlot;
	public UILabel labelDungeonName;
	public UILabel labelCostStamina;

	private uint dungeonID;

	public void Set(uint dungeonID)
	{
		this.dungeonID = dungeonID;

		DataDungeon dungeon = DataDungeon.GetByID(dungeonID);
		labelDungeonName.text = dungeon.GetNAME();
		labelCostStamina.text = dungeon.GetCOST_STAMINA().ToString();
	}

	void OnEnable()
	{
		RaidPartyInfo info = new RaidPartyInfo();
		for (int i = 0; i < info.charInfos.Length; ++i)
		{
			info.charInfos[i] = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfo(i);
		}
		partySlot.Show(info);
	}

	void OnClickStart(GameObject go)
	{
		if (Root.Instance.UserInfo.Stamina < DataDungeon.GetByID(dungeonID).GetCOST_STAMINA())
		{
			MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", "ERROR_GAME_NOTENOUGH_STAMINA", "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge);
			return;
		}
		NetworkManager.Instance.Call(OnNetworkCallback_EnterDungeon, "DungeonService.enterDungeon", (int)dungeonID, 0, 0, 0, string.Empty);
	}

	void OnNetworkCallback_EnterDungeon(Hashtable result)
	{
		Root.Instance.UserInfo.Stamina = (int)(long)result["restStamina"];
		if (result["dungeonRetry"] != null)
		{
			Root.Instance.UserInfo.DungeonRetry = (Hashtable)result["dungeonRetry"];
		}
		GameDataManager.Instance.GetPlayRecordInfo().Reset();

		// The party is the player alone.
		RaidInfo raidInfo = GameDataManager.Instance.GetRaidInfo();
		raidInfo.Init();
		raidInfo.mode = RaidInfo.Mode.Single;
		raidInfo.dungeonID = (int)dungeonID;
		raidInfo.listRaidPartyInfo.Add(UIRaid.GetMyPartyInfo());

		SceneManager.Instance.ChangeScene("10.PlayRaid", true);
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
