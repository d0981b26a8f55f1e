/*
 * Drives the arena lobby: the player's record, the weekly rank reset countdown and entering a
 * match. OnEnable asks the server for arena info, which fills the rank labels and
 * selectedMatchKey. A once-per-second timer updates the countdown and moves the reset time forward
 * a week when it passes. A challenge first sends the current deck's character keys, then enters
 * the arena unless ranks are being reset. The enter reply fills GameDataManager's arena info,
 * either with a bot enemy when the match key is 0 or with the server's enemy deck, before a scene
 * change or the wait view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIArena : UIManager {
	#region SERIALIZE_FIELD
	public UILabel labelRemainTime;
	public UILabel labelFormationCount;
	/// <summary>
	/// rank
	/// </summary>
	public UILabel labelRank;
	/// <summary>
	/// point
	/// </summary>
	public UILabel labelArenaPoint;
	/// <summary>
	/// win lose
	/// </summary>
	public UILabel labelWinLose;
	/// <summary>
	/// consecutive win
	/// </summary>
	public UILabel labelConsecutiveWin;
	/// <summary>
	/// cost stamina
	/// </summary>
	public UILabel labelCostStamina;
	/// <summary>
	/// weekly rank
	/// </summary>
	public UIArenaRank uiArenaRank;
	/// <summary>
	/// select ally from list
	/// </summary>
	public UIArenaSelectAlly uiArenaSelectAlly;
	/// <summary>
	/// wait for acting match battle
	/// </summary>
	public UIArenaWait uiArenaWait;

	public UIScriptPortrait scriptPortrait;
	#endregion
	#region VAIRABLE
	/// <summary>
	/// Static, so the flag is shared by every UIArena and set from outside through
	/// SetIsResetArenaRank; the instance property's setter writes the same field.
	/// </summary>
	static bool _IsResetArenaRank = false;
	public static bool GetIsResetArenaRank()
	{
		return _IsResetArenaRank;
	}
	public static void SetIsResetArenaRank(bool value)
	{
		_IsResetArenaRank = value;
	}
	/// <summary>
	/// True from 3 minutes before the reset time until 1 minute after it. The first check covers
	/// the minutes before. The second covers the time after, once WeeklyRankRestTime has already
	/// moved the stored time a week ahead: with the reset at T, the stored time becomes T+7d, and
	/// T+7d+1min minus now is at least 7 days only while now is no later than T+1min. Outside that
	/// window the shared static flag decides.
	/// </summary>
	public bool IsResetArenaRank {
		get{
			if(ArenaRankResetUpdateTime == DateTime.MinValue){
				return false;	
			}
			TimeSpan restTime;
			DateTime arenaUpdateTimePast30min = ArenaRankResetUpdateTime.AddMinutes(-PERIOD_BEFORE_UPDATE_ARENA_RANK);
			restTime  = arenaUpdateTimePast30min.Subtract(TimeHelper.GetChatServerCurrentTime());
			// TimeSpan parts share one sign, so all parts at or below zero means the time left has
			// run out.
			if(restTime.Days <= 0 && restTime.Hours <= 0 && restTime.Minutes <= 0 && restTime.Seconds <= 0){
				return true;	
			}
			TimeSpan restBatheTime  = ArenaRankResetUpdateTime.AddMinutes(PERIOD_AFTER_UPDATE_ARENA_RANK).Subtract(TimeHelper.GetChatServerCurrentTime());
			if(restBatheTime.Days >= 7){
				return true;	
			}
			return _IsResetArenaRank;
		}
		set{
			_IsResetArenaRank = value;	
		}
	}
	
	ArenaUserInfo myAreanInfo = null;
	ArenaUserInfo selectedMatchUser = null;
	int myRank = 0;
	int totalUserCount = 0;
	/// <summary>
	/// Holds the server's matchUserKey; 0 means no opponent was chosen, and entering then starts a
	/// bot battle.
	/// </summary>
	int selectedMatchKey = 0;
	DateTime ArenaRankResetUpdateTime;
	private const int PERIOD_BEFORE_UPDATE_ARENA_RANK = 3;
	private const int PERIOD_AFTER_UPDATE_ARENA_RANK = 1;
	
	#endregion
	
	#region UNITY_FUNCTIONS
	public override void Awake()
	{
		base.Awake();
		ArenaRankResetUpdateTime = NetworkManager.Instance.ServerProperty.NextArenaRankUpdateDateTime;
		
		CancelInvoke("RefreshRankRestTime");
		// CancelInvoke first keeps a second Awake from stacking another repeating timer; the first
		// tick runs at once.
		InvokeRepeating("RefreshRankRestTime", 0, 1f);
	}
	
	void OnEnable()
	{
		ArenaRankResetUpdateTime = NetworkManager.Instance.ServerProperty.NextArenaRankUpdateDateTime;
		NetworkManager.Instance.Call(OnNetworkCallback_GetArenaInfo,"ArenaService.getMyArenaInfo");
		labelCostStamina.text = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices","enterArenaPStamina").ToString();
		Messenger<string>.Broadcast("PlaySound", "PVP(Lobby)", MessengerMode.DONT_REQUIRE_LISTENER);
		// Zeros are shown until the timer writes a real countdown.
		labelRemainTime.text = string.Format(Localization.instance.Get("UI_LABEL_ARENA_RANK_RESET_TIME"), new object[] { 0,0,0,0 });
        
		// Both listeners are removed again in OnDisable, so enable and disable cycles do not
		// register them twice.
		Messenger<bool>.AddListener("OnResetArenaRank",OnResetArenaRank);
		Messenger<GameObject>.AddListener("OnClickAllyBattle", OnClickAllyBattle);

    }
	
	void OnTopPosition(){
		ArenaTutorial ();
	}
	
	void OnDisable ()
	{
		Messenger<string>.Broadcast("StopSound", "PVP(Lobby)", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<bool>.RemoveListener("OnResetArenaRank",OnResetArenaRank);
		Messenger<GameObject>.RemoveListener("OnClickAllyBattle", OnClickAllyBattle);
	}
	#endregion
	#region EVENT MESSAGE
	void OnResetArenaRank(bool isUpdatingArenaRank)
	{
		Debug.Log("UIArena::OnResetArenaRank()");
		
		// The notice appears only when the shared flag is set and the sender reports that the
		// update is finished.
		if(_IsResetArenaRank && isUpdatingArenaRank == false){
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT","UI_LABEL_ARENA_WEEKLY_RANK_RESET","CONFIRM",null,string.Empty);
		}
	}
	#endregion
	#region PRIVATE_FUNCTIONS
	void RefreshInfo()
	{
		if(myAreanInfo != null)
		{
			labelWinLose.text = string.Format(Localization.instance.Get("UI_LABEL_ARENA_TOTAL_RATE"),myAreanInfo.win,(myAreanInfo.matchCount-myAreanInfo.win));
			labelArenaPoint.text = myAreanInfo.arenaPoint.ToString();
			labelRank.text = myRank.ToString();
			// Above rank 500, the percentile among the users below 500 is added. For rank 600 of
			// 1500 users: 100 / 1000 * 100 gives "600(10%)".
			if(myRank > 500 && totalUserCount > 0){
				labelRank.text += "("+Math.Round(((float)(myRank-500)/(float)(totalUserCount - 500)*100),2)+"%)";	
			}
			labelConsecutiveWin.text = myAreanInfo.consecutiveWin.ToString()+Localization.instance.Get("UI_LABEL_CONSECUTIVE");
		} else {
			labelWinLose.text = string.Format(Localization.instance.Get("UI_LABEL_ARENA_TOTAL_RATE"),0,0);
			labelArenaPoint.text = "0";
			labelRank.text = "-";
			labelConsecutiveWin.text = "0"+Localization.instance.Get("UI_LABEL_CONSECUTIVE");			
		}
		UIArenaRecord.isSetArenaRecord = false;
	}
	void ArenaTutorial()
	{
		// Content flag 1 is shown once: it is cleared and saved right after the tutorial portrait
		// opens.
		if(GameDataManager.Instance.IsOpenContents(1))
		{
			scriptPortrait.gameObject.SetActive(true);
			scriptPortrait.Set("TUTORIAL_OPEN_ARENA_01",true);
			GameDataManager.Instance.SetOpenContents(1,false);
			GameDataManager.Instance.Save();
		}
	}
	
	void OnArenaBotBattle()
	{
		// Uses an enemy built with key 0, and falls back to the player's own user info with rank 0
		// when no arena record was loaded.
		ArenaUserInfo enemyUserInfo = new ArenaUserInfo(0);
		GameDataManager.Instance.GetArenaInfo().myUserInfo = (myAreanInfo!=null) ? myAreanInfo: new ArenaUserInfo(Root.Instance.UserInfo, 0);
		GameDataManager.Instance.GetArenaInfo().enemyKey = enemyUserInfo.ally.Key;
		GameDataManager.Instance.GetArenaInfo().enemyUserInfo = enemyUserInfo;
		GameDataManager.Instance.GetArenaInfo().isFriendship = false;
		for(int i=0;i<enemyUserInfo.ally.GetDeck().GetCharInfoCount();i++)
		{
			GameDataManager.Instance.GetArenaInfo().SetEnemyInfo(enemyUserInfo.ally.GetDeck().GetCharInfo(i),i);
		}
		// battle
		SceneManager.Instance.ChangeScene("10.PlayArena", true);
		
	}
	public TimeSpan WeeklyRankRestTime{
		get{
			if(ArenaRankResetUpdateTime == DateTime.MinValue){
				return TimeSpan.Zero;	
			}
			TimeSpan restTime;
			// The reset time minus 3 minutes is the point where the lobby switches to the updating
			// text.
			DateTime arenaUpdateTimePast30min = ArenaRankResetUpdateTime.AddMinutes(-PERIOD_BEFORE_UPDATE_ARENA_RANK);
			restTime  = arenaUpdateTimePast30min.Subtract(TimeHelper.GetChatServerCurrentTime());
			if(ArenaRankResetUpdateTime.Year == 1){
				return TimeSpan.Zero;	
			}
			// Once that point passes, the reset moves a week ahead and is written back to
			// ServerProperty, so later OnEnable and Awake calls read the new date. The returned
			// span counts to the reset itself, not to the 3-minute mark.
			if(restTime.Days <= 0 && restTime.Hours <= 0 && restTime.Minutes <= 0 && restTime.Seconds <= 0){
				// set new update time
				ArenaRankResetUpdateTime = ArenaRankResetUpdateTime.AddDays(7);
				NetworkManager.Instance.ServerProperty.NextArenaRankUpdateDateTime = ArenaRankResetUpdateTime;	
				return ArenaRankResetUpdateTime.Subtract(TimeHelper.GetChatServerCurrentTime());
			}
			return restTime;
		}
	}
	#endregion
	#region MESSAGE_BOX_CALLBACK
	void OnMessageBoxCallback_ResetArenaRank(int buttonIndex, string data)
	{
		myAreanInfo = null;
		RefreshInfo();
	}
	#endregion
	#region UI_FUNCTIONS
	void RefreshRankRestTime()
	{
		// Read before IsResetArenaRank because it may move the reset time forward, and the
		// updating window is then judged against the new date. A zero span with no reset leaves
		// the label as it was.
		TimeSpan resetTime = WeeklyRankRestTime;
		if(IsResetArenaRank)
		{
			labelRemainTime.text = Localization.instance.Get("UI_LABEL_UPDATING_ARENA");
		}else if(resetTime != TimeSpan.Zero){
			labelRemainTime.text = string.Format(Localization.instance.Get("UI_LABEL_ARENA_RANK_RESET_TIME"), new object[] { resetTime.Days,resetTime.Hours,resetTime.Minutes,resetTime.Seconds });

		}
	}
	
	void OnClickChallenge(GameObject go)
	{
		// The stamina check applies only to real opponents; bot matches (key 0) skip it.
		if(selectedMatchKey > 0 && Root.Instance.UserInfo.PStamina < NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices","enterArenaPStamina"))
		{
			MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM","ERROR_GAME_NOTENOUGH_PSTAMINA"
			                                             ,"CONFIRM","UI_LABEL_SHOP",GameHelper.OnMessageBoxCallback_Recharge,string.Empty);
			return;
		}
		// must get characterSimpleInfo before call
		NetworkManager.Instance.Call(OnNetworkCallback_GetCharactersSimpleInfo,"CharacterService.getCharactersSimpleInfo",Root.Instance.UserInfo.GetCurrentDeckInfo().GetDeckCharacterKeys());
	}
	
	void OnClickWeeklyRank(GameObject go)
	{
		uiArenaRank.gameObject.SetActive(true);
	}
	
	void OnClickAllyBattle(GameObject go)
	{
		uiArenaSelectAlly.myAreanInfo = myAreanInfo;
		uiArenaSelectAlly.gameObject.SetActive(true);
	}
	#endregion
	#region NETWORK_CALLBACK
	void OnNetworkCallback_GetCharactersSimpleInfo(Hashtable result){
		// save enemy deck characters info in ally
		Root.Instance.UserInfo.GetCurrentDeckInfo().SetCharactersSimpleInfo(result);
		
		
		// Ranks are re-checked here because time may have passed while the character info was
		// loading. During a reset the message box callback clears the record and shows placeholder
		// values.
		if(IsResetArenaRank == false){
			NetworkManager.Instance.Call(OnNetworkCallback_EnterArena
			,"ArenaService.enterArena",selectedMatchKey,0);
		} else {
			MessageBoxHelper.ShowMessageBox_OneButton(Localization.instance.Get("ALERT"),
													  Localization.instance.Get("UI_LABEL_UPDATING_ARENA"),
													  Localization.instance.Get("CONFIRM"),OnMessageBoxCallback_ResetArenaRank,"");
		}		
		
	}
	void OnNetworkCallback_GetArenaInfo(Hashtable result)
	{
		// The server sends numbers as long, so each value is unboxed as long before narrowing to
		// int.
		myRank = (int)((long)result["myRank"]);
		totalUserCount = (int)((long)result["allUserCount"]);
		selectedMatchKey = (int)((long)result["matchUserKey"]);
		if(result["myRankInfo"] != null) {
			myAreanInfo = new ArenaUserInfo((Hashtable)result["myRankInfo"], false);
			myAreanInfo.rankingInList = myRank;
		} else {
			myAreanInfo = null;
		}
		RefreshInfo();
	}
	void OnNetworkCallback_EnterArena(Hashtable result)
	{
		// my stamina
		// if it's not ally battle
		if((int)((long)result["isAllyMatch"]) == 0){
			Root.Instance.UserInfo.PStamina = (int)((long)result["restPStamina"]);
			if(SettingPrefs.Instance.LocalPushAlarm) LocalPush.GetInstance().RechargedPStaminaPushOn();
			Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		}
		// Init character info
		GameDataManager.Instance.GetArenaInfo().Reset();
		// add characterInfo from result
		
		if(selectedMatchKey==0)
		{
			// A match key of 0 means no real opponent was chosen, so a bot battle is built instead
			// of reading enemy data from the reply.
			OnArenaBotBattle();
		}
		else
		{
			Hashtable enemyUserHash = (Hashtable)result["enemyUser"];
			ArenaUserInfo enemyUserInfo = new ArenaUserInfo(enemyUserHash, true);
			GameDataManager.Instance.GetArenaInfo().myUserInfo = (myAreanInfo!=null) ? myAreanInfo: new ArenaUserInfo(Root.Instance.UserInfo, myRank);
			GameDataManager.Instance.GetArenaInfo().enemyKey = (uint)selectedMatchKey;
			GameDataManager.Instance.GetArenaInfo().enemyUserInfo = enemyUserInfo;
			GameDataManager.Instance.GetArenaInfo().isFriendship = false;
			ArrayList characters = (ArrayList)result["characters"];
			// Enemy characters are stored by their position in the reply, which becomes their deck
			// slot.
			for(int i = 0; i<characters.Count;i++)
			{
				Hashtable characterHash = (Hashtable)characters[i];
				uint characterKey = uint.Parse((string)characterHash["characterKey"]);
				CharInfo characterInfo = new CharInfo(characterKey,uint.Parse((string)characterHash["characterID"]));
				GameHelper.SetCharInfoByHashtable(characterInfo,characterHash);

				GameDataManager.Instance.GetArenaInfo().SetEnemyInfo(characterInfo, i);
			}
			ArrayList equips = (ArrayList)result["equipItems"];
			GameDataManager.Instance.GetArenaInfo().SetEnemyEquipItems(equips);
			GameDataManager.Instance.GetArenaInfo().NationSkill = (Hashtable)result["enemyUser"];
            GameDataManager.Instance.GetArenaInfo().enemyUserInfo.rankingInList = (int)((long)result["rank"]);
			// The win reward shown is the server's addPoint plus the victoryArenaPoint value from
			// the server's extra infos.
			GameDataManager.Instance.GetArenaInfo().addPoint = (int)((long)result["addPoint"])+ NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc","victoryArenaPoint");
			uiArenaWait.gameObject.SetActive(true);
		}
	}
	
    void OnClickArenaShop(GameObject go)
    {
		UISpecialShop uiSpecialShop = UIWindowManager.Instance.GetUIWindowComponent<UISpecialShop>("SpecialShop");
		// Set returning false means the shop cannot open. The first Arena shop entry then explains
		// why: a last-dungeon requirement if it has one, otherwise the user-level limit.
		if(uiSpecialShop.Set(ESpecialShopType.Arena))
		{
			UIWindowManager.Instance.OnShowUIWindow("SpecialShop", true);
			return;
		}
		List<DataSpecialShop> dss = GameHelper.GetSpecialShopListByType(ESpecialShopType.Arena);
		
		if(dss[0].GetLAST_DUNGEON_ID() != null)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM",string.Format(Localization.instance.Get("MSG_ERROR_ENTER_SPECIALSHOP_LASTDUNGEON_ID"),dss[0].GetLAST_DUNGEON_ID().GetNAME()),"CONFIRM",null,string.Empty);
			return;
		}
		MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM",string.Format(Localization.instance.Get("MSG_ERROR_ENTER_SPECIALSHOP_USERLEVEL"),dss[0].GetLIMIT_USER_LEVEL()),"CONFIRM",null,string.Empty);
    }
	#endregion
}
