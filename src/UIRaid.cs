using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The multi raid party window ("Raid"). It opens a battle channel (or joins the one of an
/// invitation) through the battle manager, shows the party and the pending invitations, and when
/// the master starts, every member enters the dungeon, moves to the battle server and loads the
/// raid scene.
/// </summary>
public class UIRaid : UIManager
{
	/// <summary>
	/// One party member as the battle server sends it.
	/// </summary>
	public class RaidPartyInfo
	{
		public int userKey;
		public string nickName;
		public int gameDBServerID;
		public bool online;
		public CharInfo[] charInfos = new CharInfo[5];
	}

	public static int DungeonID;
	public static int ChannelID;
	public static bool isMaster;

	public UIRaidPartySlot[] partySlots;
	public UIInvitePopup uiInvitePopup;
	public UILabel labelDungeonName;
	public GameObject btnStart;

	// Set once the master started: the next channel entry is the one on the battle server.
	private bool isStarted;

	void OnEnable()
	{
		Messenger.AddListener("OnConnectBattleServerManager", OnConnectBattleServerManager);
		Messenger.AddListener("OnConnectBattleServer", OnConnectBattleServer);
		Messenger<List<RaidPartyInfo>, int>.AddListener("OnEnterChannel", OnEnterChannel);
		Messenger<RaidPartyInfo>.AddListener("OnJoinUser", OnJoinUser);
		Messenger<int, EChannelOutType>.AddListener("OnOutUser", OnOutUser);
		Messenger<uint, string>.AddListener("OnInviteUser", OnInviteUser);
		Messenger<string>.AddListener("OnRejectUser", OnRejectUser);
		Messenger.AddListener("OnStartBattle", OnStartBattle);
		Messenger.AddListener("OnDisconnect", OnDisconnect);
		Messenger<int, string>.AddListener("OnError", OnError);

		RaidInfo.ZRaidInviteInfo raidInfo = GameDataManager.Instance.GetRaidInfo();
		// An accepted invitation joins the inviter's channel; otherwise a new channel is opened.
		ChannelID = 0;
		if (raidInfo.isInvite)
		{
			DungeonID = raidInfo.inviteDungeonID;
			ChannelID = raidInfo.inviteChannelID;
		}
		isMaster = ChannelID == 0;
		isStarted = false;
		raidInfo.Init();
		raidInfo.mode = RaidInfo.Mode.Multi;
		raidInfo.dungeonID = DungeonID;

		DataDungeon dungeon = DataDungeon.GetByID((uint)DungeonID);
		labelDungeonName.text = dungeon != null ? dungeon.GetNAME() : string.Empty;
		btnStart.SetActive(false);
		uiInvitePopup.gameObject.SetActive(false);
		foreach (UIRaidPartySlot slot in partySlots)
		{
			slot.HideInvite();
			slot.Hide();
		}

		NetworkManager.BattleInterface.ConnectToManager();
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnConnectBattleServerManager", OnConnectBattleServerManager);
		Messenger.RemoveListener("OnConnectBattleServer", OnConnectBattleServer);
		Messenger<List<RaidPartyInfo>, int>.RemoveListener("OnEnterChannel", OnEnterChannel);
		Messenger<RaidPartyInfo>.RemoveListener("OnJoinUser", OnJoinUser);
		Messenger<int, EChannelOutType>.RemoveListener("OnOutUser", OnOutUser);
		Messenger<uint, string>.RemoveListener("OnInviteUser", OnInviteUser);
		Messenger<string>.RemoveListener("OnRejectUser", OnRejectUser);
		Messenger.RemoveListener("OnStartBattle", OnStartBattle);
		Messenger.RemoveListener("OnDisconnect", OnDisconnect);
		Messenger<int, string>.RemoveListener("OnError", OnError);

		// Leaving the window leaves the party; on the way to the raid scene the battle server stays.
		NetworkManager.BattleInterface.DisconnectFromManager();
	}

	/// <summary>
	/// The player as a party member: the characters of the current deck.
	/// </summary>
	public static RaidPartyInfo GetMyPartyInfo()
	{
		RaidPartyInfo info = new RaidPartyInfo();
		info.userKey = (int)Root.Instance.UserInfo.Key;
		info.nickName = Root.Instance.UserInfo.Nickname;
		info.gameDBServerID = Root.Instance.UserInfo.GameDBServerID;
		info.online = true;
		for (int i = 0; i < info.charInfos.Length; ++i)
		{
			info.charInfos[i] = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfo(i);
		}
		return info;
	}

	UIRaidPartySlot FindSlot(uint userKey, string nickName)
	{
		return System.Array.Find(partySlots, s => !s.IsEmpty() && ((userKey != 0 && s.PartyUserKey == userKey) || (s.IsInviting() && s.labelNickName.text == nickName)));
	}

	public bool IsEmptySlot()
	{
		return System.Array.Exists(partySlots, s => s.IsEmpty());
	}

	/// <summary>
	/// Not the player, nobody of the party and nobody invited already.
	/// </summary>
	public bool CanInviteUser(string nickName)
	{
		return nickName != Root.Instance.UserInfo.Nickname && FindSlot(0, nickName) == null
			&& !GameDataManager.Instance.GetRaidInfo().listRaidPartyInfo.Exists(p => p.nickName == nickName);
	}

	public void AddInviteSlot(uint userKey, string nickName)
	{
		UIRaidPartySlot slot = System.Array.Find(partySlots, s => s.IsEmpty());
		if (slot != null)
		{
			slot.ShowInvite(userKey, nickName);
		}
	}

	void ShowMember(RaidPartyInfo info)
	{
		UIRaidPartySlot slot = FindSlot((uint)info.userKey, info.nickName) ?? System.Array.Find(partySlots, s => s.IsEmpty());
		if (slot != null)
		{
			slot.Show(info);
		}
	}

	void OnConnectBattleServerManager()
	{
		NetworkManager.BattleInterface.SendEnterChannel(ChannelID, EBattleServerType.Raid, DungeonID);
	}

	/// <summary>
	/// The party without the player; the same answer comes again on the battle server after the
	/// start, and then the raid scene is loaded.
	/// </summary>
	void OnEnterChannel(List<RaidPartyInfo> listRaidPartyInfo, int channelID)
	{
		ChannelID = channelID;

		RaidInfo raidInfo = GameDataManager.Instance.GetRaidInfo();
		raidInfo.dungeonID = DungeonID;
		raidInfo.listRaidPartyInfo.Clear();
		raidInfo.listRaidPartyInfo.Add(GetMyPartyInfo());
		raidInfo.listRaidPartyInfo.AddRange(listRaidPartyInfo);

		if (isStarted)
		{
			Root.Instance.CommonUIManager.HideServerLoading();
			SceneManager.Instance.ChangeScene("10.PlayRaid", true);
			return;
		}

		raidInfo.listRaidPartyInfo.ForEach(ShowMember);
		btnStart.SetActive(isMaster);
	}

	void OnJoinUser(RaidPartyInfo info)
	{
		GameDataManager.Instance.GetRaidInfo().listRaidPartyInfo.Add(info);
		ShowMember(info);
	}

	void OnOutUser(int userKey, EChannelOutType outType)
	{
		if (userKey == (int)Root.Instance.UserInfo.Key)
		{
			if (outType == EChannelOutType.Kick)
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_RAID_KICKED", "CONFIRM");
			}
			gameObject.SetActive(false);
			return;
		}

		GameDataManager.Instance.GetRaidInfo().listRaidPartyInfo.RemoveAll(p => p.userKey == userKey);
		UIRaidPartySlot slot = FindSlot((uint)userKey, null);
		if (slot != null)
		{
			slot.Hide();
		}
	}

	/// <summary>
	/// Another member invited someone.
	/// </summary>
	void OnInviteUser(uint userKey, string nickName)
	{
		if (CanInviteUser(nickName))
		{
			AddInviteSlot(userKey, nickName);
		}
	}

	void OnRejectUser(string nickName)
	{
		UIRaidPartySlot slot = FindSlot(0, nickName);
		if (slot != null && slot.IsInviting())
		{
			slot.HideInvite();
		}
	}

	/// <summary>
	/// Every member enters the dungeon (its stamina is spent), then goes to the battle server.
	/// </summary>
	void OnStartBattle()
	{
		isStarted = true;
		Root.Instance.CommonUIManager.ShowServerLoding();
		NetworkManager.Instance.Call(OnNetworkCallback_EnterDungeon, "DungeonService.enterDungeon", DungeonID, 0, 0, 0, string.Empty);
	}

	void OnNetworkCallback_EnterDungeon(Hashtable result)
	{
		Root.Instance.UserInfo.Stamina = (int)(long)result["restStamina"];
		if (result["dungeonRetry"] != null)
		{
			Root.Instance.UserInfo.DungeonRetry = (Hashtable)result["dungeonRetry"];
		}
		GameDataManager.Instance.GetPlayRecordInfo().Reset();

		NetworkManager.BattleInterface.Connect();
	}

	void OnConnectBattleServer()
	{
		NetworkManager.BattleInterface.SendEnterChannel(ChannelID);
	}

	/// <summary>
	/// The manager drops its link when the battle starts; only a drop without a battle server to
	/// go to ends the party.
	/// </summary>
	void OnDisconnect()
	{
		Invoke("CheckDisconnect", 0f);
	}

	void CheckDisconnect()
	{
		if (isStarted && NetworkManager.BattleInterface.BattleServerIP != string.Empty)
			return;

		Root.Instance.CommonUIManager.HideServerLoading();
		MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_BATTLESERVER_DISCONNECT", "CONFIRM");
		gameObject.SetActive(false);
	}

	void OnError(int errorCode, string errorMessage)
	{
		Root.Instance.CommonUIManager.HideServerLoading();
		MessageBoxHelper.ShowErrorCode(errorCode, errorMessage);
		gameObject.SetActive(false);
	}

	void OnClickStart(GameObject go)
	{
		DataDungeon dungeon = DataDungeon.GetByID((uint)DungeonID);
		if (Root.Instance.UserInfo.Stamina < dungeon.GetCOST_STAMINA())
		{
			MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", "ERROR_GAME_NOTENOUGH_STAMINA", "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge);
			return;
		}
		NetworkManager.BattleInterface.SendStartBattle();
	}

	void OnClickInvite(GameObject go)
	{
		uiInvitePopup.gameObject.SetActive(true);
	}

	/// <summary>
	/// The master sends a member out of the party.
	/// </summary>
	void OnClickKick(GameObject go)
	{
		UIRaidPartySlot slot = NGUITools.FindInParents<UIRaidPartySlot>(go);
		if (isMaster && slot != null && slot.IsExistUser() && slot.PartyUserKey != Root.Instance.UserInfo.Key)
		{
			NetworkManager.BattleInterface.SendOutUser(slot.PartyUserKey);
		}
	}

	/// <summary>
	/// An invitation is taken back with dungeon 0.
	/// </summary>
	void OnClickCancelInvite(GameObject go)
	{
		UIRaidPartySlot slot = NGUITools.FindInParents<UIRaidPartySlot>(go);
		if (slot != null && slot.IsInviting())
		{
			NetworkManager.ChatInterface.SendInviteUser(slot.PartyUserKey, slot.labelNickName.text, 0, ChannelID);
			slot.HideInvite();
		}
	}

	/// <summary>
	/// Leaving the channel closes the window once the battle server confirms it.
	/// </summary>
	void OnClickBack(GameObject go)
	{
		if (!NetworkManager.BattleInterface.SendOutUser(Root.Instance.UserInfo.Key))
		{
			gameObject.SetActive(false);
		}
	}
}
