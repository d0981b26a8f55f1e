/*
 * Runs the screen where the player picks an optional ally and then enters the chosen dungeon. A
 * state machine goes from ReceiveAlly through ReceiveRecommendPlayer to Idle, and each network
 * callback moves it to the next state; Idle fills the scrolling list. Checkbox events find their
 * row by the GameObject name written during list refresh and record the choice in selectedAlly.
 * Entering checks stamina, inventory and event limits, then either requests deck character info
 * directly or downloads a dungeon file first. The enterDungeon reply sets up battle data and
 * changes scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;

using UnityEngine;

public class UISelectAlly : FSM<UISelectAlly.State>
{
    public enum State
    {
        ReceiveAlly,
        ReceiveRecommendPlayer,
        Idle,
        EnterDungeon,
    }

    /// <summary>
    /// Rows shown in the list, each paired with a user key. Idle replaces it with the tutorial list
    /// or with the user's sorted ally list after ExosAlly entries are inserted at the front. A
    /// row's position in the visual grid is its index in this list.
    /// </summary>
    private List<KeyValuePair<uint, AllyInfo>> listAllyInfo = new List<KeyValuePair<uint, AllyInfo>>();

    public UILabel labelAllyCount;
    public XSUIList listAlly;
    public XSUIDraggablePanelInventory panelList;

    /// <summary>
    /// Ally chosen for the run, or null for none. Its Key (0 when null) and its main character key
    /// go out with enterDungeon, and it is passed into battle or dungeon setup. OnQuickStart clears
    /// it.
    /// </summary>
    private AllyInfo selectedAlly = null;

    /// <summary>
    /// Row targeted by the last apply request, so that OnNetworkCallback_ApplyAlly can set its
    /// state and add it to the user's allies. If no row key matches, it keeps its previous value.
    /// </summary>
    AllyInfo applyAllyInfo = new AllyInfo(); 

    #region System
    protected bool initialized = false;

    public GameObject btnEnter;
    /// <summary>
    /// dungeonID is the dungeon given to Set and used for data lookups. enterDungeonID is the copy,
    /// possibly shifted for the tutorial, that is actually sent to the server.
    /// </summary>
    uint dungeonID;
    uint enterDungeonID;

    /// <summary>
    /// Re-enables the enter button, whose collider is turned off after a successful enterDungeon
    /// reply.
    /// </summary>
    public void Set(uint id)
    {
        dungeonID = id;

        btnEnter.collider.enabled = true;
    }   

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Shows the "Available" state and mirrors the saved wave option into its checkbox when the
    /// automatic service is available, otherwise shows "Lock".
    /// </summary>
    void OnTopPosition()
    {
        GameObject go;
        XSUIState state;
        UICheckbox cb;
        bool optionCanBeNone;

        if((go = GetControlGameObject("Automatic", this.gameObject)) != null &&
            (state = this.GetControlComponent<XSUIState>("State", go)) != null)
        {
            if(AutomaticDef.Service.isAvailable)
            {
                GameObject available = state.SetActive("Available");

                if((cb = this.GetControlComponent<UICheckbox>("btnAutomaticChallenge", available)) != null)
                {
                    // optionCanBeNone is forced true for the assignment and then restored, so that
                    // writing false is not refused by a checkbox that belongs to an option group.
                    optionCanBeNone = cb.optionCanBeNone;
                    cb.optionCanBeNone = true;
                    cb.isChecked = AutomaticDef.Option.instance.wave.active;
                    cb.optionCanBeNone = optionCanBeNone;
                }
            }
            else
            {
                state.SetActive("Lock");
            }
        }
    }

    /// <summary>
    /// Subscribes to the download and quick-start messages that OnDisable removes again.
    /// </summary>
    void OnEnable()
    {
        StartFSM();

        Messenger<string>.AddListener("OnStartDownload", OnStartDownload);
        Messenger<string>.AddListener("OnCompletedDownload", OnCompletedDownload);
        Messenger<string>.AddListener("OnFailedDownload", OnFailedDownload);
        Messenger.AddListener("OnQuickStart", OnQuickStart);

        BattleInfo battleInfo = GameDataManager.Instance.GetBattleInfo();

        // dungeonID is unsigned, so this only falls back to the BattleInfo ID when no dungeon has
        // been set (value 0).
        if (dungeonID <= 0 && battleInfo.ID > 0)
            Set(battleInfo.ID);
    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener("OnStartDownload", OnStartDownload);
        Messenger<string>.RemoveListener("OnCompletedDownload", OnCompletedDownload);
        Messenger<string>.RemoveListener("OnFailedDownload", OnFailedDownload);
        Messenger.RemoveListener("OnQuickStart", OnQuickStart);

        StopCoroutine(QuickStartSequence());

        EndFSM();
    }
    #endregion

    /// <summary>
    /// Reloads allies only when the time difference from AllyReceiveTime exceeds one second;
    /// otherwise it goes straight to Idle with the cached list. The getMyAllies callback moves on
    /// to ReceiveRecommendPlayer.
    /// </summary>
    IEnumerator OnState_ReceiveAlly()
    {
        TimeSpan diff = TimeHelper.GetDiffTimeFromCurrentTime(Root.Instance.UserInfo.AllyReceiveTime);
        if (diff.TotalSeconds > 1.0)
        {
            panelList.gameObject.SetActive(false);

            NetworkManager.Instance.Call(OnNetworkCallback_GetAllies, "AllyService.getMyAllies");
        }
        else
        {
            ChangeState(State.Idle, false);
        }

        // Yields every frame until another state is requested, normally by the network callback.
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_ReceiveRecommendPlayer()
    {
        // The list stays hidden until Idle shows it again after the recommendation reply.
        panelList.gameObject.SetActive(false);

        NetworkManager.Instance.Call(OnNetworkCallback_ReceiveRecommendPlayer, "UserService.getRecommandedMercenaries");

        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_Idle()
    {
        // 패널 활성 - 항상
        panelList.gameObject.SetActive(true);

        // 리스트 세팅
        if (Root.Instance.UserInfo != null && !Root.Instance.UserInfo.isCompleteTutorial)
        {
            // If no tutorial manager exists, the window is deactivated, but BuildAllyList still
            // runs with whatever listAllyInfo already holds.
            if (Root.Instance.tutorialUIManager != null)
                listAllyInfo = Root.Instance.tutorialUIManager.tutorialAllyList;
            else
                gameObject.SetActive(false);

            BuildAllyList();            

            // Tells the tutorial flow, after 0.1 seconds, that the ally step is ready.
            Messenger<float, string>.Broadcast("OnMoveNextStepDelay", 0.1f, "ReadyAlly", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            // ExosAlly entries go in front, so the rows named "Exos_<index>" start at index 0.
            listAllyInfo = Root.Instance.UserInfo.sortedAllyListByTitleAndWithPlay;
            listAllyInfo.InsertRange(0, ExosAlly.ExosAllies);

            BuildAllyList();
        }

        // Counts every row, including the inserted ExosAlly entries. For example, 2 such entries
        // plus 5 allies with MaxAllyCount 20 shows "7/20".
        labelAllyCount.text = listAllyInfo.Count.ToString() + "/" + Root.Instance.UserInfo.MaxAllyCount.ToString();

        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    /// <summary>
    /// OnClickEnter returns early while CurrentState is EnterDungeon, which blocks repeat presses
    /// until an error or download failure returns to Idle.
    /// </summary>
    IEnumerator OnState_EnterDungeon()    
    {                                                                                   
        EndFSM();

        yield return null;
    }

    void BuildAllyList()
    {
        if (listAllyInfo == null)
            return;

        // Asks the panel for listAllyInfo.Count slots; the panel calls RefreshAllyList for each
        // line it fills.
        panelList.BuildInventory(listAllyInfo.Count, RefreshAllyList,
																this.gameObject);
    }

    #region RefreshAllyList
    void RefreshAllyList(XSUIDraggablePanelInventory.Line line)
    {
        for (int i = 0; i < line.go.Length; i++)
        {
            int index = line.idx * line.go.Length + i;

            if (index < listAllyInfo.Count)
            {
                line.go[i].SetActive(true);
       
                // The stored index lets OnCheckSelectAlly compare ExosAlly selections, which have
                // no usable user key.
                listAllyInfo[index].Value.index = index;
                // The row name carries the identity that click handlers read back from two levels
                // above the control: the user key for normal allies, "Exos_<index>" for ExosAlly
                // rows.
                line.go[i].name = listAllyInfo[index].Value.isExosAlly == false ? listAllyInfo[index].Key.ToString() : string.Format("Exos_{0}", index.ToString());

                UISelectAllyItem item = line.go[i].GetComponent<UISelectAllyItem>();
                RefreshAllyItem(item, listAllyInfo[index].Value);
            }
            else
            {
                line.go[i].SetActive(false);
            }
        }        
    }

    void RefreshAllyItem(UISelectAllyItem item, AllyInfo allyInfo)
    {
        // The first character of the ally's deck is the portrait shown on the row.
        CharInfo charInfo = allyInfo.GetDeck().GetCharInfo(0);
        item.characterFrame.Setup(
            charInfo.ID,
            charInfo.Level,
            charInfo.LvEnchant,
            charInfo.ultimate,
            null
            );

        // D2 pads to two digits, so arenaTitle 3 gives the sprite "Rank_03".
        item.spriteArenaTitle.spriteName = "Rank_" + allyInfo.arenaTitle.ToString("D2");
        item.labelAllyName.text = allyInfo.Nickname;
        item.labelArenaTitle.text = allyInfo.isExosAlly == false ? Localization.instance.Get("ARENA_" + ((EArenaTitle)allyInfo.arenaTitle).ToString()) : Localization.instance.Get("UI_LABEL_EXPERIENCE_EXOSALLY_TITLE");
        item.labelLastDate.text = TimeHelper.GetDiffTimeFromCurrentTimeAndGetString(allyInfo.LoginTime) + " " + Localization.instance.Get("BEFORE") + " " + Localization.instance.Get("LOGIN");

        Color color = Color.white;

        var diff = TimeHelper.GetServerCurrentTime().Subtract(allyInfo.LastWithPlayTime);
        int sendMinute = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "sendAllyPointWithPlay");

        // Cooldown since the last run with this ally. With sendMinute 60 and a last run 45 minutes
        // ago, 45 - 60 = -15 < 0, so the row is greyed out, unclickable, and shows the remaining
        // 15 minutes.
        if (0 > diff.TotalMinutes - sendMinute)
        {
            color = Color.grey;

            TimeSpan diffTime = TimeSpan.FromMinutes(sendMinute - diff.TotalMinutes);
            // Hours come from truncated TotalHours and minutes from the Minutes component, so 90
            // remaining minutes shows "01:30".
            item.labelSelectAlly.text = string.Format("{0:00}:{1:00}", (int)diffTime.TotalHours, diffTime.Minutes);

            UICheckbox uiCheckBox = item.btnSelectAlly.GetComponent<UICheckbox>();
            if (uiCheckBox != null)
            {
                uiCheckBox.isChecked = false;
                uiCheckBox.useClick = false;
            }
        }
        else
        {
            item.labelSelectAlly.text = Localization.instance.Get("UI_LABEL_SELECT");

            UICheckbox uiCheckBox = item.btnSelectAlly.GetComponent<UICheckbox>();
            if (uiCheckBox != null)
            {
                // Rows are rebuilt when scrolled, so the check comes from selectedAlly's Key and
                // not from the widget's previous state.
                uiCheckBox.isChecked = selectedAlly != null && selectedAlly.Key == allyInfo.Key;
                uiCheckBox.useClick = true;
            }
        }

        UIManager.SetColor(item.spriteSelectAlly, color);
        // ExosAlly rows hide the point reward.
        item.labelPoint.gameObject.SetActive(allyInfo.isExosAlly == false);
		item.spritePoint.gameObject.SetActive(allyInfo.isExosAlly == false);

        // Recommended players get their own background and reward amount. The apply button appears
        // only while their State is None.
        if (allyInfo.AllyInfoType == AllyInfo.AllyType.RECOMMEND)
        {
            item.spriteBackground.spriteName = "Btn_square2";
            item.labelPoint.text = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("rewards", "recieveAllyPointWithRecommendedAlly").ToString();
            item.btnApplyPlayer.SetActive(allyInfo.State == EAllyStateType.None);
        }
        else
        {
            item.spriteBackground.spriteName = "Btn_square1";
            item.labelPoint.text = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("rewards", "recieveAllyPointWithAlly").ToString();
            item.btnApplyPlayer.SetActive(false);
        }
    }
    #endregion

    #region OnClick
    void OnClickBack(GameObject go)
    {
        // Deactivating triggers OnDisable, which removes the listeners and ends the FSM.
        gameObject.SetActive(false);        
    }

    /// <summary>
    /// Checks run in order: stamina, character slots, item slots, then event entry limits. Any
    /// failure shows a message and returns without changing state, so the button can be pressed
    /// again.
    /// </summary>
    void OnClickEnter(GameObject go)
    {
        if (CurrentState == State.EnterDungeon)
            return;

        // Stamina Check
        DataDungeon dd = DataDungeon.GetByID(dungeonID);

        // For example, stamina 8 against a cost of 10 gives -2, so the two-button message offering
        // the shop is shown.
        int calc = Root.Instance.UserInfo.Stamina - dd.GetCOST_STAMINA();

        if (calc < 0)
        {
            MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", "ERROR_GAME_NOTENOUGH_STAMINA"
                                                        , "CONFIRM"
                                                        , "UI_LABEL_SHOP"
                                                        , GameHelper.OnMessageBoxCallback_Recharge
                                                        );

            return;
        }

        if (Root.Instance.UserInfo.isEnoughCharacterInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CHARACTER_SLOT_IS_FULL", "CONFIRM", null);
            return;
        }

        if (Root.Instance.UserInfo.isEnoughItemInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM", null);
            return;
        }

        UIDungeonEvent ude = UIWindowManager.Instance.GetUIWindowComponent<UIDungeonEvent>("DungeonEvent");

        // Event limits apply only while the DungeonEvent window is active. An invalid event shows
        // the not-exist message; a valid one with no remaining count shows a message chosen by its
        // event type.
        if (ude != null && ude.gameObject.activeSelf == true)
        {
            var dungeonEvent = ude.CurrentGameDungeonInfo;
            if (dungeonEvent != null)
            {
                if (dungeonEvent.isValid == true)
                {
                    if (dungeonEvent.remainCount <= 0)
                    {
						if (dungeonEvent.battleAreaData.GetEVENT_TYPE() == 2)
						{
							MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "UI_LABEL_DUNGEON_EVENT_Special_CLEAR_DESC", "CONFIRM", null);
						}
						else
						{
							MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_TODAY_ENTERCOUNT", "CONFIRM", null);
						}
                        return;
                    }
                }
                else
                {
                    MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_NOTEXIST_EVENT", "CONFIRM", null);
                    return;
                }
            }
        }        
        
        uint allyKey = (uint)(selectedAlly != null ? selectedAlly.Key : 0);

        // The offset below is applied to this copy, so dungeonID stays usable for DataDungeon
        // lookups.
        enterDungeonID = dungeonID;

        // Get Dungeon Data
        if (dd.GetTYPE() != 4 && dd.GetTYPE() != 6) // 4 : Multi Raid, 6 : Raid 가 던전 파일이 없음
        {
			if(Root.Instance.UserInfo != null)
			{
				// During the tutorial the dungeon ID is moved up by 50000. After the tutorial, IDs
				// above 850000 are moved back down. Both steps change enterDungeonID, and
				// that value is what gets sent to the server later.
				if (Root.Instance.UserInfo.isCompleteTutorial == false)
				{
					// For example, 1001 becomes 51001 during the tutorial; afterwards 851001
					// becomes 801001, while 850000 stays unchanged.
					enterDungeonID += 50000;
				}
				else if (enterDungeonID > 850000)
					enterDungeonID -= 50000;
			}
						
            // The reply continues in OnNetworkCallback_GetCharactersSimpleInfo, which sends
            // enterDungeon. A failure goes to OnNetworkCallback_Error.
            NetworkManager.Instance.Call(OnNetworkCallback_GetCharactersSimpleInfo,
                                                        OnNetworkCallback_Error,
                                                        "CharacterService.getCharactersSimpleInfo",
                                                        Root.Instance.UserInfo.GetCurrentDeckInfo().GetDeckCharacterKeys());
        }
        else
        {
            // 던전 파일이 없을 경우
            StartCoroutine(DownloadDungeonFile(dd.GetIMPORT_FILE_NAME()));
        }

        // The state changes right after the request, before any reply arrives.
        ChangeState(State.EnterDungeon, false);
    }

    void OnClickHome(GameObject go)
    {
        UIWindowManager.Instance.OnHideAllWindow();
        UIWindowManager.Instance.OnShowUIWindow("LobbyMain");        
    }
    
    void OnClickUnit(GameObject go)
    {
        UIWindowManager.Instance.OnShowUIWindow("Unit");
    }        

    void OnCheckSelectAlly(UICheckbox check)
    {
        // The checkbox sits two levels below the row object whose name RefreshAllyList set.
        string objName = check.gameObject.transform.parent.parent.name;

        if (objName.StartsWith("Exos_") == true)
        {
            int index = 0;
            // "Exos_7" splits into "Exos" and "7", and 7 is then checked against the list bounds
            // and the isExosAlly flag.
            string[] data = objName.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);

            if (data.Length > 1)
            {
                if (int.TryParse(data[1], out index) == true && index < listAllyInfo.Count)
                {
                    if (listAllyInfo[index].Value != null && listAllyInfo[index].Value.isExosAlly == true)
                    {
                        ExosAlly exosAlly = listAllyInfo[index].Value as ExosAlly;
                        if (check.isChecked == true)
                        {
                            selectedAlly = exosAlly;
                        }
                        else
                        {
                            // Unchecking clears the selection only when it is this same entry, so
                            // unchecking another row keeps the current choice.
                            if (selectedAlly != null && selectedAlly.index == exosAlly.index)
                                selectedAlly = null;
                        }
                    }
                }
            }
        }
        else
        {
            //1. UserKey 가져오기
            uint allyUserKey = 0;
            // Normal rows must parse as a user key, and keys that GetAlly does not return are
            // ignored.
            if (uint.TryParse(objName, out allyUserKey) == false)
                return;

            //2. AllyInfo 가져오기
            AllyInfo allyInfo = Root.Instance.UserInfo.GetAlly(allyUserKey);
            if (allyInfo == null)
                return;

            //3. 선택하기            
            if (check.isChecked == true)
            {
                selectedAlly = allyInfo;

                TimeSpan diff = TimeHelper.GetServerCurrentTime().Subtract(allyInfo.LastWithPlayTime);
                int sendMinute = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "sendAllyPointWithPlay");
                if (0 > diff.TotalMinutes - sendMinute)
                {
                    return;
                }
            }
            else
            {
                // Unchecking clears the selection only when the Keys match.
                if (selectedAlly != null && selectedAlly.Key == allyInfo.Key)
                    selectedAlly = null;
            }
        }
    }
    #endregion

    #region OnBtnVisitUser
    void OnClickVisitUser(GameObject go)
    {
        Debug.Log("OnClickVisitUser : " + go.name);

        // The row name is parsed as an unsigned user key, which is broadcast to OnVisitUser
        // listeners.
        uint userKey = uint.Parse(go.transform.parent.parent.name);
        Messenger<uint>.Broadcast("OnVisitUser", userKey);

    }
    #endregion

    #region OnClickApplyPlayer
    void OnClickApplyPlayer(GameObject go)
    {
        Debug.Log("OnClickApplyPlayer : " + go.name);

        // Two limits are checked: current allies against MaxAllyCount, and pending requests
        // against the server's allyRequestCount.
        if (Root.Instance.UserInfo.GetMyAllyList().Count >= Root.Instance.UserInfo.MaxAllyCount)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_ALLY_MAX_ALLY_COUNT", "CONFIRM", null);
            return;
        }

        if(Root.Instance.UserInfo.GetRequestAllyList(EAllyStateType.Request).Count >= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "allyRequestCount"))
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_ALLY_MAX_APPLY_COUNT", "CONFIRM", null);
            return;
        }

        //1. 버튼 비활성화
        UISelectAllyItem allyItem = go.transform.parent.parent.GetComponent<UISelectAllyItem>();
        if (allyItem != null)
        {
            // The button is hidden before the request so the same row cannot send a second one.
            allyItem.btnApplyPlayer.SetActive(false);
        }

        //2. 요청하기
        uint targetKay = uint.Parse(go.transform.parent.parent.name);

        // Remembers the matching row for the reply handler; if several rows match, the last one
        // wins.
        for (int i = 0; i < listAllyInfo.Count; i++)
        {
            if (listAllyInfo[i].Key == targetKay)
            {
                applyAllyInfo = listAllyInfo[i].Value;
            }
        }

        NetworkManager.Instance.Call(OnNetworkCallback_ApplyAlly, "AllyService.applyAlly", targetKay);              
    }
    #endregion

    #region OnClickAutomaticChallenge
    void OnCheckAutomaticChallenge(UICheckbox checkbox)
    {
        // Stores the checkbox into the same saved option that OnTopPosition reads back into it.
        AutomaticDef.Option.instance.wave.active = checkbox.isChecked;
    }

    void OnClickAutomaticOption(GameObject go)
    {
        UIWindowManager.Instance.OnShowUIWindow("AutomaticOption");
    }

    void OnClickAutomaticLock(GameObject go)
    {
        MessageBoxHelper.ShowMessageBoxKey_TwoButton
            (
                "ALERT",
                "UI_LABEL_AUTOMATIC_LOCK_DESC",
                "CONFIRM",
                "UI_LABEL_SHOP",
                GameHelper.OnMessageBoxCallback_Recharge,
                2.ToString()
            );
    }
    #endregion

    #region OnNetworkCallback
    void OnNetworkCallback_Error(Hashtable result)
    {
        // Returning to Idle rebuilds the list and lets OnClickEnter run again.
        ChangeState(State.Idle, false);
        Debug.LogError("OnNetworkCallback_Error");
    }

	void OnNetworkCallback_GetCharactersSimpleInfo(Hashtable result)
	{
		// Stores the deck's character info, then assembles the enterDungeon arguments: event key
		// (0 without an active event window), ally key and ally main character key (both 0 without
		// an ally), and the optional hash.
		Root.Instance.UserInfo.GetCurrentDeckInfo().SetCharactersSimpleInfo(result);

		DataDungeon dd = DataDungeon.GetByID(dungeonID);

		uint eventKey = 0u;

		UIDungeonEvent ude = UIWindowManager.Instance.GetUIWindowComponent<UIDungeonEvent>("DungeonEvent");

		if( ude != null && ude.gameObject.activeSelf )
		{
			var dungeonEvent = ude.CurrentGameDungeonInfo;
			if( dungeonEvent != null )
			{
				eventKey = dungeonEvent.eventKey;
			}
		}

		uint allyKey  = (uint)(selectedAlly != null ? selectedAlly.Key : 0);
		uint allyUlti = 0u;

		if( selectedAlly != null && selectedAlly.GetMainCharInfo() != null )
		{
			allyUlti = selectedAlly.GetMainCharInfo().Key;
		}

		string completionIds = CompletionHelper.checkBuff();

		// Completion IDs are deduplicated and attached as an extra payload only when checkBuff
		// returns something.
		if( completionIds != string.Empty )
		{
			completionIds = CompletionHelper.Distinct( completionIds );

			NetworkManager.Instance.AddPayload("checkCompletions", completionIds );
		}

		string clientDexJarHash = string.Empty;
		int serverEvent = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "serverEvent");


		// The hash is computed only when the build user does not contain "LocalPC" and serverEvent
		// is 2 or 3; otherwise an empty string is sent.
		if( !Root.Instance.buildSettings.buildUser.Contains("LocalPC") )
		{
			if( serverEvent == 3 || serverEvent == 2 )
			{
				string head				= "jar:file://";
				string base_path		= Application.dataPath;
				string jar_info_divider = "!/";
				string apk_dex_name		= "classes.dex";

				string fullapkPath		= head + base_path + jar_info_divider;

				byte[] bt;

				FileStream MyFile =new FileStream(base_path, FileMode.Open, FileAccess.Read );

				try
				{
					int size = (int)(MyFile.Length);

					bt = new byte[size];

					int readLenth;
					int offset = 0;

					// A single Read can return fewer bytes than asked, so it loops until Read
					// returns 0, advancing offset each time.
					while ((readLenth = MyFile.Read(bt, offset, size - offset)) > 0)
					{
						offset += readLenth;
					}

					MD5 md5 = new MD5CryptoServiceProvider();

					// MD5 yields 16 bytes, and "x2" turns them into a 32-character lowercase hex
					// string.
					byte[] hash = md5.ComputeHash(bt);

					StringBuilder sb = new StringBuilder();

					for (int i = 0; i < hash.Length; i++)
					{
						sb.Append(hash[i].ToString("x2"));
					}

					clientDexJarHash = sb.ToString();
				}
				finally
				{
					// Runs even if reading or hashing throws, so the file handle is not left open.
					MyFile.Close();
				}
			}
		}

		// enterDungeonID, not dungeonID, goes to the server, so any tutorial offset is included.
		NetworkManager.Instance.Call(OnNetworkCallback_EnterDungeon
									, "DungeonService.enterDungeon"
									, enterDungeonID
									, eventKey
									, allyKey
									, allyUlti
									, clientDexJarHash
									);
	}

    void OnNetworkCallback_EnterDungeon(Hashtable result)
    {
        // Blocks further presses until Set re-enables the collider.
        btnEnter.collider.enabled = false;

        //Record 초기화
        GameDataManager.Instance.GetPlayRecordInfo().Reset();

        //DropInfos 세팅
        GameDataManager.Instance.SettingDropInfosByEnterDungeon(result);

		// Set Stamina
		Root.Instance.UserInfo.Stamina = (int)(long)result["restStamina"];

        //Local Push
        if (SettingPrefs.Instance.LocalPushAlarm == true)
            LocalPush.GetInstance().RechargedStaminaPushOn();
            
        // Ally Character, Equip Info
        if (selectedAlly != null && selectedAlly.GetMainCharInfo() != null && Root.Instance.UserInfo.isCompleteTutorial == true)
        {
            // Ally data is applied only after the tutorial. An ExosAlly borrows the user's own
            // NationSkill; a normal ally takes its character, equipment and nation skills from the
            // reply.
            if (selectedAlly.isExosAlly == true)
            {
                selectedAlly.NationSkill = Root.Instance.UserInfo.NationSkill;
            }
            else
            {
                Hashtable htCharacter = (Hashtable)result["allyCharacter"];
                GameHelper.SetCharInfoByHashtable(selectedAlly.GetMainCharInfo(), htCharacter);

                ArrayList itemList = (ArrayList)result["allyEquipItems"];

                for (int i = 0; i < itemList.Count; i++)
                {
                    Hashtable itemHt = (Hashtable)itemList[i];
                    // Only items whose userKey string matches the ally's Key are equipped on the
                    // ally's main character.
                    if (uint.Parse((string)itemHt["userKey"]) == selectedAlly.Key)
                        selectedAlly.GetMainCharInfo().SetEquipItem(itemHt);
                }

                selectedAlly.NationSkill = (Hashtable)result["allyNationSkills"];
            }
        }

        Debug.Log("OnNetworkCallback_EnterDungeon()");
        // The scene type is decided from the dungeonID in the reply, which carries any tutorial
        // offset.
        DataDungeon dd = DataDungeon.GetByID((uint)(long)result["dungeonID"]);

        if (dd.GetTYPE() != 4 && dd.GetTYPE() != 6) // 4 : Multi Raid, 6 : Raid 가 던전 파일이 없음
        {
            //DungeonInfoByEvent Data 찾기
            GameDungeonInfo gameDungeonInfoByEvent = null;
            UIDungeonEvent ude = UIWindowManager.Instance.GetUIWindowComponent<UIDungeonEvent>("DungeonEvent");

            if (ude != null && ude.gameObject.activeSelf == true)
            {
                gameDungeonInfoByEvent = ude.CurrentGameDungeonInfo;
            }
            // Wave Battle Play
            GameDataManager.Instance.GetBattleInfo().Enter((uint)(long)result["dungeonID"],
                                                        Root.Instance.UserInfo.GetCurrentDeckInfo(),
                                                        selectedAlly,
                                                        gameDungeonInfoByEvent
                                                        );
            
            // Wave battles receive the current deck, the ally and the active event info (null when
            // the event window is not shown).
            SceneManager.Instance.ChangeScene("10.PlayWaveBattle");
        }
        else
        {
            // Dungeon Play
            DungeonInfo dungeonInfo = GameDataManager.Instance.GetDungeonInfo();
            dungeonInfo.Enter((uint)(long)result["dungeonID"], selectedAlly);

            SceneManager.Instance.ChangeScene("10.PlayDungeon");
        }
    }

    void OnNetworkCallback_GetAllies(Hashtable result)
    {
        // The old list is cleared before repopulating, so allies that were removed don't remain.
        Root.Instance.UserInfo.ClearAllyInfo();

        Root.Instance.UserInfo.SettingAllies((ArrayList)result["allies"]);

        // Recommended players are always fetched after allies, and that reply leads to Idle.
        ChangeState(State.ReceiveRecommendPlayer, false);
    }

    void OnNetworkCallback_ReceiveRecommendPlayer(Hashtable result)
    {
        Root.Instance.UserInfo.SettingRecommendPlayer((ArrayList)result["mercenaries"]);
        ChangeState(State.Idle, false);
    }

    void OnNetworkCallback_ApplyAlly(Hashtable result)
    {
        // The server's allyKey decides the outcome: non-zero marks the entry Request, zero marks
        // it Allied. Either way it is added to the user's ally list.
        uint allyKey = uint.Parse((string)result["allyKey"]);

        if (allyKey != 0)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ALLY_COMPLETE_REQUEST", "CONFIRM", null);
            applyAllyInfo.State = EAllyStateType.Request;
            Root.Instance.UserInfo.AddAlly(applyAllyInfo);
        }            
        else
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ALLY_APPLIED", "CONFIRM", null);
            applyAllyInfo.State = EAllyStateType.Allied;
            Root.Instance.UserInfo.AddAlly(applyAllyInfo);
        }        
    }
    #endregion

    #region Download
    IEnumerator DownloadDungeonFile(string fileName)
    {
        // An empty file name skips the download; otherwise the file
        // "<PatchDungeonUrl>/<name>.bytes" is fetched.
        if (fileName.Length > 0)
        {
            string[] downloadList = new string[]
            {
                NetworkManager.Instance.ServerProperty.PatchDungeonUrl + "/" + fileName + ".bytes",
            };

            yield return StartCoroutine(RenvanixDownloadManager.Instance.DownloadList(downloadList));
        }

        yield return null;
    }

    void OnStartDownload(string path)
    {
        Debug.Log("OnStartDownload() + path : " + path);
    }

    void OnCompletedDownload(string path)
    {
        // A completed download continues entry the same way OnClickEnter does, but without an
        // error callback.
        NetworkManager.Instance.Call(OnNetworkCallback_GetCharactersSimpleInfo
                                                        , "CharacterService.getCharactersSimpleInfo"
                                                        , Root.Instance.UserInfo.GetCurrentDeckInfo().GetDeckCharacterKeys());
    }

    void OnFailedDownload(string path)
    {
        Debug.Log("OnFailedDownload() + path : " + path);

		ErrorHandler.handle(
			10000, 
			"OnFailedDownload() + path : " + path
			);

        // Returning to Idle rebuilds the list and lets the player try again.
        ChangeState(State.Idle, false);
    }
    #endregion

    #region Quick Start
    IEnumerator QuickStartSequence()
    {
        // Waits while the scene loading overlay is shown, then while an active level-up dialog
        // state object is shown.
        while (Root.Instance.CommonUIManager.sceneLoading.gameObject.activeSelf == true)
        {
            yield return null;
        }

        GameObject go;

        go = GetControlGameObject("LevelUpDialog", Root.Instance.CommonUIManager.gameObject);
        if (go != null)
        {
            UILevelUpDialog levelUp = go.GetComponent<UILevelUpDialog>();
            if (levelUp != null)
            {
                var active_levelup = levelUp.state.GetActive();
                if (active_levelup != null)
                {
                    while (active_levelup.activeSelf)
                    {
                        yield return null;
                    }
                }
            }
        }

        go = Root.Instance.CommonUIManager.GetUI("MissionComplete");
        // Gives up if the mission-complete UI is showing or if this window is not on top.
        // Otherwise it waits 0.5 seconds and acts as if the enter button were pressed.
        if (go != null && go.activeSelf)
        {
            yield break;
        }

        if (UIWindowManager.Instance.topWindowName != "SelectAlly")
        {
            yield break;
        }

        yield return new WaitForSeconds(0.5f);

        OnClickEnter(GetControlGameObject("btnEnter", gameObject));
    }

    public void OnQuickStart()
    {
        // Quick start always enters without an ally. An inactive window calls OnClickEnter at
        // once, with no waiting for other dialogs.
        selectedAlly = null;

        if (gameObject.activeSelf)
        {
            StartCoroutine(QuickStartSequence());
        }
        else
        {
            OnClickEnter(GetControlGameObject("btnEnter", gameObject));
        }
    }
    #endregion
}
