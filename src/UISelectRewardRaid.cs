/*
 * Runs the raid reward screen: a countdown, a set of reward chests that party members claim, and
 * an optional extra chest bought with cash. Each chest's SelectedUserKey is the shared state,
 * written by local clicks, by "OnSelectReward" messages from the battle server and by the finish
 * callback. When the countdown ends, Update sends completion checks and "RaidService.finishRaid"
 * once. The callback applies the returned items, currency and experience, opens every chest and
 * starts a coroutine that waits five seconds, queues windows to close and loads the lobby scene.
 * The isTimeOver flag stops clicks after expiry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class UISelectRewardRaid : UIManager
{
	public UILabel labelUserExp;
	public UILabel labelTimeValue;
    public UISprite imgClearRank;
	public UIRaidReward[]	rewards;
	public GameObject rewardExtra;
	public GameObject btnBuyExtraReward;
	public UILabel extraRewardDesc;
	public XSUIState extraChestState;

	/// <summary>
	/// Countdown length in seconds, read from the server property "times"/"raidRewardSelect" on
	/// each enable.
	/// </summary>
	private float delayTime;
	protected float currentTimeValue;
	protected bool isTimeOver;

	protected RaidInfo raidInfo;
	/// <summary>
	/// Used as a 0/1 flag and passed unchanged as the first argument of finishRaid.
	/// </summary>
	protected int isBuyRewardExtra;


	private void Awake()
	{
		base.Awake();
	}


	private void	OnEnable ()
	{
		// Both values are reset here so the window can be enabled again for a later raid and count
		// down from zero.
		currentTimeValue = 0.0f;
		isTimeOver = false;
		delayTime = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "raidRewardSelect");

		labelTimeValue.text = string.Format (Localization.Localize ("MSG_RAID_LIMITTIME"), delayTime.ToString("0"));


		if ( GameDataManager.Instance != null )
		{
			raidInfo = GameDataManager.Instance.GetRaidInfo();

            GameObject go = GetControlGameObject("Automatic");
            if (go != null)
            {
                go.SetActive(raidInfo.mode == RaidInfo.Mode.Multi);
                if (go.activeSelf)
                {
                    XSUIState state = GetControlComponent<XSUIState>("State", go);
                    if (state != null)
                    {
                        GameObject active = state.SetActive("Available");
                        UICheckbox checkbox = GetControlComponent<UICheckbox>("btnAutomaticChallenge", active);
                        if (checkbox != null)
                        {
                            // optionCanBeNone is raised only while isChecked is set from the saved
                            // automatic-raid option, then put back, so the checkbox keeps its own
                            // setting afterwards.
                            bool optionCanBeNone = checkbox.optionCanBeNone;
                            checkbox.optionCanBeNone = true;
                            checkbox.isChecked = AutomaticDef.Option.instance.raid.active;
                            checkbox.optionCanBeNone = optionCanBeNone;
                        }
                    }
                }
            }

			go = GetControlGameObject("UserExp");
			if(go != null)
			{
				DataDungeon dataDungeon = DataDungeon.GetByID((uint)raidInfo.dungeonID);
				// The experience row is hidden when the dungeon has no data, and the label shows
				// that dungeon's stamina cost.
				go.SetActive(dataDungeon != null);
				if(go.activeSelf && labelUserExp != null)
					labelUserExp.text = string.Format(Localization.instance.Get("MSG_RAID_GETEXP"), dataDungeon.GetCOST_STAMINA());
			}
		}


		// Paired with RemoveListener in OnDisable, so only an enabled window handles chest
		// selections.
		Messenger<uint, int>.AddListener("OnSelectReward", OnRecvSelectReward);

		// The purchase flag resets on every enable; the description shows the same price that
		// OnClickBuyExtraReward checks.
		isBuyRewardExtra = 0;
		extraRewardDesc.text = string.Format(
			Localization.Localize("MSG_BUY_EXTRAREWARD_DESC"), 
			NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "raidPremiumItem")
		);
	}


	private void	OnDisable ()
	{
		Messenger<uint, int>.RemoveListener("OnSelectReward", OnRecvSelectReward);
	}


	private void	Update ()
	{
		if ( isTimeOver )
			return;

		currentTimeValue += Time.deltaTime;

		// Runs once per countdown, because isTimeOver makes later frames return at the top.
		if ( currentTimeValue >= delayTime )
		{
			isTimeOver = true;

			// The ClearRaid result is joined with the mode-specific one using ";" and then
			// deduplicated, e.g. "a" and "b" give "a;b", "" and "b" give "b"; the payload is added
			// only when something remains.
			string completionsResult = CompletionHelper.checkCompletion(ECompletionType.ClearRaid, "0" ,1);
			int playTime = (int)BattleSystem.Instance.BattlePlayTime;

			if(raidInfo.mode == RaidInfo.Mode.Multi)
			{
				// In multi mode the battle server connection is dropped before the finish call,
				// and the other party members' keys are sent.
				NetworkManager.BattleInterface.DisconnectFromBattleServer();

				string completionsResultMulti = CompletionHelper.checkCompletion(ECompletionType.ClearMultiRaid, "0" ,1);
				
				if(completionsResultMulti != string.Empty)
				{
					if(completionsResult != string.Empty)
						completionsResult += ";";
					
					completionsResult += completionsResultMulti;
				}

				if(completionsResult != string.Empty)
				{
					completionsResult = CompletionHelper.Distinct(completionsResult);
					NetworkManager.Instance.AddPayload("checkCompletions", completionsResult);
				}

				NetworkManager.Instance.Call (
					OnNetworkCallback_FinishRaid, 
					"RaidService.finishRaid",
					isBuyRewardExtra, 
					GameDataManager.Instance.GetRaidInfo().GetPartyUserKeysWithoutMe(),
					BattleInfo.GetCharactersKeyString(DataDungeon.GetByID((uint)GameDataManager.Instance.GetRaidInfo().dungeonID).GetCLEAR_EXP()),
					playTime,
					TimeHelper.GetServerCurrentTime()
					);
			}
			else
			{
				string completionsResultMulti = CompletionHelper.checkCompletion(ECompletionType.ClearSingleRaid, "0" ,1);
				
				if(completionsResultMulti != string.Empty)
				{
					if(completionsResult != string.Empty)
						completionsResult += ";";
					
					completionsResult += completionsResultMulti;
				}
				
				if(completionsResult != string.Empty)
				{
					completionsResult = CompletionHelper.Distinct(completionsResult);
					NetworkManager.Instance.AddPayload("checkCompletions", completionsResult);
				}


				// In single mode there are no party members, so an empty string goes in their
				// place.
				NetworkManager.Instance.Call (
					OnNetworkCallback_FinishRaid, 
					"RaidService.finishRaid",
					isBuyRewardExtra, 
					string.Empty,
					BattleInfo.GetCharactersKeyString(DataDungeon.GetByID((uint)GameDataManager.Instance.GetRaidInfo().dungeonID).GetCLEAR_EXP()),
					playTime,
					TimeHelper.GetServerCurrentTime()
					);
			}
		}
		// Remaining seconds, formatted with no decimals, e.g. a 10 s limit after 3.6 s shows "6".
		float time = delayTime - currentTimeValue;
		labelTimeValue.text = string.Format( Localization.Localize("MSG_RAID_LIMITTIME"), time.ToString("0") );
	}


	private	void OnClickBuyExtraReward(GameObject go)
	{
		if ( isTimeOver )
			return;

		// Only the cash balance is checked here; no cash is taken. The flag goes to the server,
		// and the balance is later replaced with the server's value.
		if(Root.Instance.UserInfo.Cash < NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "raidPremiumItem"))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton(
				"CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM");
			return;
		}

		isBuyRewardExtra = 1;

		btnBuyExtraReward.SetActive(false);
	}


	private void OnSelectChest(GameObject go)
	{
		if ( isTimeOver )
			return;

		// The slot comes from the parent object's name, e.g. "Reward3" gives index 2 in rewards.
		var slotNo = int.Parse(go.transform.parent.name.Replace("Reward", string.Empty)) - 1;
		if(rewards[slotNo].SelectedUserKey > 0)
		{
			Debug.LogError("Already Selected Reward : " + rewards[slotNo].SelectedUserKey);
			return;
		}

		// only multi raid
		if(raidInfo.mode == RaidInfo.Mode.Multi)		
		{
			// In multi mode the claim goes to the battle server and is applied only when the
			// "OnSelectReward" message comes back; single mode applies it at once with the
			// player's own key.
			NetworkManager.BattleInterface.SendSelectReward(slotNo);
		}
		else
		{
			OnRecvSelectReward(Root.Instance.UserInfo.Key, slotNo);
		}
	}

	/// <summary>
	/// Keeps each user on at most one chest: a player who held slot 0 and picks slot 2 ends with
	/// slot 0 cleared to 0 and slot 2 set to that key.
	/// </summary>
	private void OnRecvSelectReward(uint userKey, int slotNo)
	{
		foreach (var reward in this.rewards) 
		{
			if(reward.SelectedUserKey == userKey)
				reward.SelectedUserKey = 0;
		}

		this.rewards[slotNo].SelectedUserKey = (int)userKey;
	}


	private void	OnNetworkCallback_FinishRaid (Hashtable result)
	{
		Debug.LogWarning("OnNetworkCallback_FinishRaid() ");

		// 배속 속도 초기화
		if (BattleSystem.Instance != null)
			BattleSystem.Instance.RestoreBattleTimeScale ();

		#region dungeonRetry
		if(result["dungeonRetry"] != null)
			Root.Instance.UserInfo.DungeonRetry = (Hashtable)result["dungeonRetry"];
		#endregion

		#region rewardItemInfos
		ArrayList rewardItemInfos = (ArrayList)result["rewardItemInfos"];
		if(rewardItemInfos != null && rewardItemInfos.Count > 0)
		{
			int count = 0;
			foreach(string itemInfo in rewardItemInfos)
			{
				// Each entry reads "itemKey,itemID,value"; entries whose key is 0 are skipped, and
				// only equipment and material rewards go into the inventory.
				string[] items = itemInfo.Split(',');

				uint itemKey = uint.Parse(items[0]);
				if(itemKey <= 0)
				{
					continue;
				}
				uint itemID = uint.Parse(items[1]);
				EBattleRewardType rewardType = GameHelper.GetBattleRewardTypeByID(itemID);
				int val = int.Parse(items[2]);

				if(rewardType == EBattleRewardType.Equipment)
					Root.Instance.UserInfo.AddNewEquipItem(itemKey, itemID, val);
				else if(rewardType == EBattleRewardType.Material)
					Root.Instance.UserInfo.AddNewMaterialItem(itemKey, itemID, val);

				count++;
			}
		}
		#endregion

		#region cash
		Root.Instance.UserInfo.SetCash((int)(long)result["cash"]);
		Root.Instance.UserInfo.SetGold((int)(long)result["gold"]);
		#endregion

		#region UserExp
		// The level is read before and after setting Exp, so the level-up dialog gets both values.
		int beforeUserLevel = Root.Instance.UserInfo.Level;
		int offsetUserExp = (int)(long)result["userExp"] - Root.Instance.UserInfo.Exp;
		Root.Instance.UserInfo.Exp = (int)(long)result["userExp"];
		int afterUserLevel = Root.Instance.UserInfo.Level;
		
		// A positive addStamina is treated as a level-up. The dialog is shown unless automatic
		// raiding is running without the Level ignore flag.
		if((int)(long)result["addStamina"] > 0)
		{
			Root.Instance.UserInfo.Stamina += (int)(long)result["addStamina"];
			if(!AutomaticDef.Service.isRaidWorking || (AutomaticDef.Option.instance.raid.ignore & AutomaticDef.Option.IgnoreFlags.Level) > 0)
				Messenger<UILevelUpDialog.ELevelUp, int, int>.Broadcast("OnShowLevelUp", UILevelUpDialog.ELevelUp.User, beforeUserLevel, afterUserLevel);
		}
		#endregion

		#region myRewardItemIDs
		// Expected format is "id,value;id,value": the first pair is the player's own chest and the
		// second is the extra chest.
		string[] myRewardItemIDs = ((string)result["myRewardItemIDs"]).Split( new char[] {';'} );
		string[] myRewards = myRewardItemIDs[0].Split(new char[]{','});
		uint myRewardItemID = uint.Parse(myRewards[0]);
		int myRewardItemValue = int.Parse(myRewards[1]);

		string[] myExtraRewards = myRewardItemIDs[1].Split(new char[]{','});
		uint extraRewardItemID = uint.Parse(myExtraRewards[0]);
		int extraRewardItemValue= int.Parse(myExtraRewards[1]);
		#endregion


		#region partyRewardItemIDs
		ArrayList partyRewardItemIDs = (ArrayList)result["partyRewardItemIDs"];
		if(partyRewardItemIDs != null)
		{
			for(int i=0; i<partyRewardItemIDs.Count; i++)
			{
				var data = (Hashtable)partyRewardItemIDs[i];
				uint receiver = uint.Parse((string)data["userKey"]);

				// Only the first "id,value" pair of each party member is shown. Their claimed
				// chest is used, or else the first unclaimed slot, which is then marked with their
				// key.
				var itemInfos = ((string)data["rewardItemIDs"]).Split( new char[] {';'} );

				var itemInfo = itemInfos[0].Split(new char[]{','});
				uint itemID = uint.Parse(itemInfo[0]);
				int value = int.Parse(itemInfo[1]);

				UIRaidReward reward = System.Array.Find(this.rewards, element => element.SelectedUserKey == receiver);
				if(reward == null)
				{
					reward = System.Array.Find(this.rewards, element => element.SelectedUserKey == 0);
					reward.SelectedUserKey = (int)receiver;
				}
				reward.OpenChest(itemID, value);
			}
		}
		#endregion

		#region myRewardItemIDs
		// The player's chest is found the same way as party chests.
		UIRaidReward myReward = System.Array.Find(this.rewards, element => element.SelectedUserKey == Root.Instance.UserInfo.Key);
		if(myReward == null)
		{
			myReward = System.Array.Find(this.rewards, element => element.SelectedUserKey == 0);
			myReward.SelectedUserKey = (int)Root.Instance.UserInfo.Key;
		}
		myReward.OpenChest(myRewardItemID, myRewardItemValue);
		#endregion

		// The extra chest is opened with the second reward pair on every finish.
		GameObject item = extraChestState.SetActive("Open");
		UIItemFrame itemFrame = item.GetComponentInChildren<UIItemFrame>();
		itemFrame.Setup(extraRewardItemID, extraRewardItemValue, UIItemFrame.EStateCurrent.Normal, false);

		labelTimeValue.gameObject.SetActive(false);
		btnBuyExtraReward.SetActive(false);

		// The same addStamina > 0 test serves as the level-up flag for the automatic retry
		// decision.
		StartCoroutine(this.GotoLobbyScene((int)(long)result["addStamina"] > 0));

    }

	private IEnumerator GotoLobbyScene(bool isUserLevelUp)
	{
		// The wait leaves the opened chests on screen before the scene changes.
		yield return new WaitForSeconds(5.0f);

		var mode = GameDataManager.Instance.GetRaidInfo().mode;

		// A nonzero navigatedDungeonID means the windows are restored with the lobby. Multi mode
		// with automatic raiding closes only "SelectRaid"; single mode also closes "Raid" and
		// "SingleRaid".
		if(UIMaterialNavigate.navigatedDungeonID != 0)
		{
			if(mode == RaidInfo.Mode.Multi && AutomaticDef.Option.instance.raid.active)
			{
				UIWindowManager.Instance.AddReservedDisableUIWindow("SelectRaid");
				// A retry is attempted unless the player levelled up and the Level ignore flag is
				// clear, e.g. a level-up with no flag gives false.
				AutomaticDef.Option.instance.raid.attempt = !isUserLevelUp || ((AutomaticDef.Option.instance.raid.ignore & AutomaticDef.Option.IgnoreFlags.Level) <= 0);
			}
			else if(mode == RaidInfo.Mode.Single)
			{
				UIWindowManager.Instance.AddReservedDisableUIWindow("SelectRaid", "Raid", "SingleRaid");
			}

			UIWindowManager.Instance.RestoreSceneWindow = true;
		}
		else 
		if(mode == RaidInfo.Mode.Multi)
		{
			UIWindowManager.Instance.AddReservedDisableUIWindow("SelectRaid");
				
				
			if(AutomaticDef.Option.instance.raid.active)
			{
				AutomaticDef.Option.instance.raid.attempt = !isUserLevelUp || ((AutomaticDef.Option.instance.raid.ignore & AutomaticDef.Option.IgnoreFlags.Level) <= 0);
			}
				
			UIWindowManager.Instance.RestoreSceneWindow = true;
		}
		else
		if(mode == RaidInfo.Mode.Single)
		{
			UIWindowManager.Instance.RestoreSceneWindow = false;
		}

		// A repeat of 0 means no limit; otherwise automatic raiding exits once current reaches
		// repeat.
		if(AutomaticDef.Option.instance.raid.repeat > 0 && AutomaticDef.Option.instance.raid.current >= AutomaticDef.Option.instance.raid.repeat)
		{
			AutomaticDef.Option.instance.raid.Exit();
		}

		SceneManager.Instance.ChangeScene("04.Lobby", true);    
	}

    private void OnCheckAutomaticChallenge(UICheckbox checkbox)
	{
        AutomaticDef.Option.instance.raid.active = checkbox.isChecked;
    }

}
