/*
 * Screen for choosing a raid. The player first picks a mode (multi or single), then a monster and
 * a difficulty. That choice is mapped to a dungeon ID and a last-dungeon content key, which open
 * either uiRaid or uiSingleRaid. The XSUIState `state` switches between the "SelectMode" and
 * "SelectLevel" pages. Refresh_Levels redraws the SelectLevel page for the parts chosen by a bit
 * flag, and in single mode Update redraws only the stamina part every 0.2 seconds so the reset
 * countdown moves. Stamina can be bought back through a VIP-limited dialog whose confirmation
 * calls the server and then redraws.
 */
using UnityEngine;
using System;

public class UISelectRaid : UIManager
{
    public enum eState
    {
        SelectMode = 0,
        SelectLevel,
    }

    public enum eMode
    {
        Multi = 0,
        Single,
    }

    /// <summary>
    /// Max is passed by name as the fallback to EnumHelper.EnumValue. RaidLevel2DungeonID maps it
    /// to DUNGEON_MAX, so such entries are hidden or ignored.
    /// </summary>
    public enum eLevelState
    {
        Easy = 0,
        Normal,
        Hard,
        Max,
    }

    /// <summary>
    /// Child GameObjects under "Monsters" are named after these values and parsed back. Max is the
    /// fallback for names that don't match.
    /// </summary>
    enum Monster
    {
        Cyclop = 0,
        SpiderQueen,
        Max,
    }

    /// <summary>
    /// The currently selected monster. Choosing either mode resets it to Cyclop, and
    /// OnClickRaidMonster changes it.
    /// </summary>
    private Monster monster = Monster.Cyclop;

    public UIRaid uiRaid;
    public UISingleRaid uiSingleRaid;
    
    public XSUIState state;

    /// <summary>
    /// Bit positions for Refresh_Levels' flag: MonsterCheckbox is bit 0 (1), MonsterStamina is bit
    /// 1 (2) and Level is bit 2 (4). The default ~0u sets all of them.
    /// </summary>
    enum RefreshFlag
    {
        MonsterCheckbox = 0,
        MonsterStamina,
        Level,
        Max,
    }

    public UILabel labelEnterCount;

    public eMode currentMode = eMode.Single;
    protected eState currentState;
    public eLevelState currentLevel = eLevelState.Easy;

    public UIScriptPortrait scriptPortrait;
    /// <summary>
    /// Time of the last throttled redraw in Update, measured in realtimeSinceStartup.
    /// </summary>
    private float viewUpdateTime = 0f;

    private void Awake() 
    {
        base.Awake();
    }

    void OnEnable() 
    {
        // Every enable starts again on the mode page with single mode and easy level.
        currentMode = eMode.Single;
        currentLevel = eLevelState.Easy;
        state.SetActive("SelectMode");
        OnRefreshSingleRaidInfo();

        Messenger<string>.Broadcast("PlaySound", "RaidMenu", MessengerMode.DONT_REQUIRE_LISTENER); // temp

        // Mode clicks arrive as Messenger events, and OnDisable removes these listeners.
        Messenger<GameObject>.AddListener("OnClickSelectMulti", OnClickSelectMulti);
        Messenger<GameObject>.AddListener("OnClickSelectSingle", OnClickSelectSingle);
    }

    void OnDisable() 
    {
        Messenger<string>.Broadcast("StopSound", "RaidMenu", MessengerMode.DONT_REQUIRE_LISTENER); // temp

        Messenger<GameObject>.RemoveListener("OnClickSelectMulti", OnClickSelectMulti);
        Messenger<GameObject>.RemoveListener("OnClickSelectSingle", OnClickSelectSingle);
    }

    void Update() 
    {
        // Throttles redraws to once per 0.2 seconds of real time. Only the SelectLevel page in
        // single mode is redrawn, because the stamina countdown is shown only in single mode.
        if ((Time.realtimeSinceStartup - viewUpdateTime) > 0.2f)
        {
            GameObject go = state.GetActive();
            if (go.name.Equals("SelectLevel")
                && currentMode == eMode.Single)
            {
                // 2 is 1u << MonsterStamina, so only the stamina widgets update; checkboxes and
                // the level table are left alone.
                uint flag = 2;

                Refresh_Levels(go, flag);
            }

            viewUpdateTime = Time.realtimeSinceStartup;
        }
    }

    private void OnTopPosition() 
    {
        RaidTutorial();
    }

    private void RaidTutorial() 
    {
        // Shows the tutorial once, because the open flag is cleared and saved right after it is
        // displayed.
        if (GameDataManager.Instance.IsOpenContents((int)EContents.Raid))
        {
            scriptPortrait.gameObject.SetActive(true);
            scriptPortrait.Set("TUTORIAL_OPEN_RAID_01", true);

            GameDataManager.Instance.SetOpenContents((int)EContents.Raid, false);
            GameDataManager.Instance.Save();
        }
    }

    /// <summary>
    /// Same redraw as Update but without the timer. The reset-count network callback uses it after
    /// the server replies.
    /// </summary>
    void OnRefreshSingleRaidInfo()
    {
        GameObject go = state.GetActive();
        if (go.name.Equals("SelectLevel")
            && (currentMode == eMode.Single))
        {
            uint flag = 2;

            Refresh_Levels(go, flag);
        }
    }

    /// <summary>
    /// Back goes from the level page to the mode page; from the mode page it closes the whole
    /// window.
    /// </summary>
    void OnClickBack(GameObject go)
    {
        if (state.GetActive().name.Equals("SelectLevel"))
        {
            state.SetActive("SelectMode");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnClickSelectMulti(GameObject go)
    {
        currentMode = eMode.Multi;
        
        monster = Monster.Cyclop;
        
        // SetActive returns the newly shown page, which is redrawn with every flag bit set.
        Refresh_Levels(state.SetActive("SelectLevel"));
    }

    void OnClickSelectSingle(GameObject go)
    {
        currentMode = eMode.Single;

        monster = Monster.Cyclop;

        Refresh_Levels(state.SetActive("SelectLevel"));
    }

    /// <summary>
    /// Maps mode, monster and level to a dungeon. Combinations without a dungeon return
    /// DUNGEON_MAX: every SpiderQueen Hard, SpiderQueen Normal in multi mode, and any Max value.
    /// For example, (Multi, SpiderQueen, Normal) gives DUNGEON_MAX, while (Single, SpiderQueen,
    /// Normal) gives N_SWN_RAID_SINGLE_NORMAL.
    /// </summary>
    private DataDungeon.eDungeonID RaidLevel2DungeonID(eMode mode, Monster monster, eLevelState level)
    {
        if (monster == Monster.Cyclop)
        {
            if (level == eLevelState.Easy)
            {
                return ((mode == eMode.Multi) ? DataDungeon.eDungeonID.N_CYC_RAID_MULTI_EASY : DataDungeon.eDungeonID.N_CYC_RAID_SINGLE_EASY);
            }
            else if (level == eLevelState.Normal)
            {
                return ((mode == eMode.Multi) ? DataDungeon.eDungeonID.N_CYC_RAID_MULTI_NORMAL : DataDungeon.eDungeonID.N_CYC_RAID_SINGLE_NORMAL);
            }
            else if (level == eLevelState.Hard)
            {
                return ((mode == eMode.Multi) ? DataDungeon.eDungeonID.N_CYC_RAID_MULTI_HARD : DataDungeon.eDungeonID.N_CYC_RAID_SINGLE_HARD);
            }
        }
        else if (monster == Monster.SpiderQueen)
        {
            if (level == eLevelState.Easy)
            {
                return ((mode == eMode.Multi) ? DataDungeon.eDungeonID.N_SWN_RAID_MULTI : DataDungeon.eDungeonID.N_SWN_RAID_SINGLE);
            }        
            else if (level == eLevelState.Normal)
            {
                return ((mode == eMode.Single) ? DataDungeon.eDungeonID.N_SWN_RAID_SINGLE_NORMAL : DataDungeon.eDungeonID.DUNGEON_MAX);
            }        
        }

        return DataDungeon.eDungeonID.DUNGEON_MAX;
    }

    /// <summary>
    /// Mirrors RaidLevel2DungeonID case by case, returning Max for the same combinations that have
    /// no dungeon.
    /// </summary>
    private EContentsByLastDungeon RaidLevel2Contents(eMode mode, Monster monster, eLevelState level)
    {
        if (monster == Monster.Cyclop)
        {
            if (level == eLevelState.Easy)
            {
                return (mode == eMode.Multi) ? EContentsByLastDungeon.MultiRaidCyclopEasy : EContentsByLastDungeon.SingleRaidCyclopEasy;
            }
            else if (level == eLevelState.Normal)
            {
                return (mode == eMode.Multi) ? EContentsByLastDungeon.MultiRaidCyclopNormal : EContentsByLastDungeon.SingleRaidCyclopNormal;
            }
            else if (level == eLevelState.Hard)
            {
                return (mode == eMode.Multi) ? EContentsByLastDungeon.MultiRaidCyclopHard : EContentsByLastDungeon.SingleRaidCyclopHard;
            }
        }
        else if (monster == Monster.SpiderQueen)
        {
            if (level == eLevelState.Easy)
            {
                return (mode == eMode.Multi) ? EContentsByLastDungeon.MultiRaidSpiderQueenEasy : EContentsByLastDungeon.SingleRaidSpiderQueenEasy;
            }        
            else if (level == eLevelState.Normal)
            {
                return (mode == eMode.Single) ? EContentsByLastDungeon.SingleRaidSpiderQueenNormal : EContentsByLastDungeon.Max;
            }        
        }

        return EContentsByLastDungeon.Max;
    }

    /// <summary>
    /// Redraws the level page `go`. Bits 0 and 1 handle each monster's visibility, checkbox and
    /// stamina widgets, and bit 2 handles the level list of the selected monster.
    /// </summary>
    private void Refresh_Levels(GameObject go, uint flag = ~0u)
    {
        GameObject obj;

        // refresh checkbox
        if ((flag & (1u << (int)RefreshFlag.MonsterCheckbox)) > 0 || (flag & (1u << (int)RefreshFlag.MonsterStamina)) > 0)
        {
            // Both the checkbox and the stamina bits need this loop over the "Monsters" children,
            // so either bit enters it.
            obj = GetControlGameObject("Monsters", go);
            if (obj != null)
            {
                Transform trans = obj.transform;

                int monsterCount = trans.childCount;
                for (int i = 0, imax = monsterCount; i < imax; ++i)
                {
                    // 각 단계의 몬스터
                    Transform monsterTrans = trans.GetChild(i);

                    Monster tmpMonster = (Monster)EnumHelper.EnumValue(typeof(Monster), monsterTrans.name, Monster.Max.ToString());
                    // Cyclop uses the "MultiRaidEasy" or "SingleRaidEasy" open check; every other
                    // parsed value, including Max, uses the SpiderQueen easy check for the current
                    // mode.
                    bool isOpen = GameHelper.isOpenContents(tmpMonster != Monster.Cyclop ? (currentMode == eMode.Multi ? "MultiRaidSpiderQueenEasy" : "SingleRaidSpiderQueenEasy") : (currentMode == eMode.Multi ? "MultiRaidEasy" : "SingleRaidEasy"));

                    // A closed monster is hidden and gets no stamina or checkbox update.
                    monsterTrans.gameObject.SetActive(isOpen);
                    if (monsterTrans.gameObject.activeSelf == false)
                    {
                        continue;
                    }

                    if ((flag & (1u << (int)RefreshFlag.MonsterStamina)) > 0)
                    {
                        // Stamina always comes from the monster's Easy dungeon in the current
                        // mode, which is the same dungeon OnClickChargeStamina resets.
                        DataDungeon.eDungeonID dungeonID = RaidLevel2DungeonID(currentMode, tmpMonster, eLevelState.Easy);
                        DataDungeon dungeon = DataDungeon.GetByEnumID(dungeonID.ToString());
                        {
                            GameObject stamina = GetControlGameObject("Stamina", monsterTrans.gameObject);
                            if (stamina != null)
                            {
                                // Stamina widgets appear only in single mode and only when the
                                // dungeon data exists.
                                stamina.SetActive((dungeon != null && (currentMode == eMode.Single)));
                                if ((stamina.activeSelf == true) && Root.Instance.UserInfo != null)
                                {
                                    // The number of entries already used on the dungeon's battle
                                    // area.
                                    int count = Root.Instance.UserInfo.GetDungeonEnterCount((int)dungeon.GetBATTLEAREA_ID().GetID());

                                    UILabel label = GetControlComponent<UILabel>("labelStaminaValue", stamina);
                                    if (label != null)
                                    {
                                        // When every entry is used, the label shows the charge
                                        // title; otherwise it shows remaining over total. For
                                        // example, 3 allowed with 1 used gives "2" then "/3"
                                        // inside an NGUI color tag.
                                        label.text = (count == dungeon.GetENTER_COUNT()) ? Localization.instance.Get("UI_LABEL_RAID_CHARGE_STAMINA_TITLE") : string.Format("{0}[baaa83]/{1}[-]", (dungeon.GetENTER_COUNT() - count), dungeon.GetENTER_COUNT());
                                    }

                                    label = GetControlComponent<UILabel>("labelStaminaUpdatedTime", stamina);
                                    if (label != null)
                                    {
                                        if (count > 0)
                                        {
                                            int resetHour = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "dungeonRetryDailyResetHour");
                                            DateTime resetTime = TimeHelper.GetServerCurrentTime();
                                            // Shifting server time back by the reset hour makes
                                            // the daily reset fall at midnight, so a day minus
                                            // TimeOfDay is the time left. For example, with reset
                                            // hour 5 at 03:00, shifted time is 22:00, leaving
                                            // 2:00:00, which ends at 05:00.
                                            resetTime = resetTime.Subtract(TimeSpan.FromMinutes(resetHour * 60f));


                                            TimeSpan oneDay = TimeSpan.FromDays(1);
                                            TimeSpan elapsedTime = oneDay.Subtract(resetTime.TimeOfDay);

                                            label.text = string.Format("{0:d2}:{1:d2}:{2:d2}", elapsedTime.Hours, elapsedTime.Minutes, elapsedTime.Seconds);
                                        }
                                        else
                                        {
                                            label.text = string.Empty;
                                        }
                                    }

                                    UISlider slider = GetControlComponent<UISlider>("SliderIcon", stamina);
                                    if (slider != null)
                                    {
                                        // Fraction of entries left, for example 1 of 3 used gives
                                        // about 0.667. A total of zero or less gives 0 instead of
                                        // dividing by it.
                                        slider.sliderValue = (dungeon.GetENTER_COUNT() <= 0) ? 0f : 1f - (float)count / dungeon.GetENTER_COUNT();
                                    }

                                    GameObject recharge = GetControlGameObject("btnChargeStamina", stamina);
                                    if (recharge != null)
                                    {
                                        // The recharge button appears only when every entry has
                                        // been used.
                                        recharge.SetActive((count == dungeon.GetENTER_COUNT()));
                                    }
                                }
                            }
                        }
                    }

                    if ((flag & (1u << (int)RefreshFlag.MonsterCheckbox)) > 0)
                    {
                        // 체크박스 있으면
                        UICheckbox checkbox = GetControlComponent<UICheckbox>("Checkbox", monsterTrans.gameObject);
                        if (checkbox != null)
                        {
                            // Only the selected monster's checkbox is checked, and its Arrow child
                            // follows the checkbox state.
                            CheckOn(checkbox, (tmpMonster == monster));

                            GameObject arrow = GetControlGameObject("Arrow", checkbox.gameObject);
                            if (arrow != null)
                            {
                                arrow.SetActive(checkbox.isChecked);
                            }
                        }
                    }
                }
            }
        }

        // refresh sub contents
        if ((flag & (1u << (int)RefreshFlag.Level)) > 0)
        {
            XSUIState stateLevel = GetControlComponent<XSUIState>("Levels", go);
            if (stateLevel != null)
            {
                // The "Levels" state shows the child named after the selected monster, and that
                // child's UITable holds one child per level name.
                obj = stateLevel.SetActive(monster.ToString());
                UITable table = obj.GetComponent<UITable>();
                if (table != null)
                {
                    Transform trans = table.transform;

                    // 각 단계에 표시되는 Description
                    int levelCount = trans.childCount;
                    for (int i = 0, imax = levelCount; i < imax; ++i)
                    {
                        Transform levelTrans = trans.GetChild(i);

                        eLevelState level = (eLevelState)EnumHelper.EnumValue(typeof(eLevelState), levelTrans.name, eLevelState.Max.ToString());
                        DataDungeon.eDungeonID dungeonID = RaidLevel2DungeonID(currentMode, monster, level);

                        // Levels whose combination maps to DUNGEON_MAX are hidden, for example
                        // SpiderQueen Hard in both modes.
                        levelTrans.gameObject.SetActive(!(dungeonID == DataDungeon.eDungeonID.DUNGEON_MAX));
                        if (levelTrans.gameObject.activeSelf == false)
                        {
                            continue;
                        }

                        UILabel labelDesc = GetControlComponent<UILabel>("labelDesc", levelTrans.gameObject);
                        if (labelDesc != null)
                        {
                            // The key joins mode, monster and level names, for example
                            // "Single_Cyclop_Easy_DESC".
                            labelDesc.text = Localization.instance.Get(string.Format("{0}_{1}_{2}_DESC", currentMode.ToString(), monster.ToString(), level.ToString()));
                        }
                    }

                    // Asks the table to lay out its children again after some of them were hidden
                    // or shown.
                    table.repositionNow = true;
                }
            }
        }
    }

    private void OnClickRaidMonster(GameObject go)
    {
        // The clicked object sits under a monster child whose name is the monster value. Unknown
        // names and the already selected monster cause no redraw.
        Monster tmpMonster = (Monster)EnumHelper.EnumValue(typeof(Monster), go.transform.parent.name, Monster.Max.ToString());
        if (tmpMonster != Monster.Max && monster != tmpMonster)
        {
            monster = tmpMonster;

            Refresh_Levels(state.GetActive());
        }
    }

    void OnClickRaidLevel(GameObject go)
    {
        // Level buttons are named after eLevelState values. An unmatched name becomes Max and maps
        // to DUNGEON_MAX, so the click is ignored.
        eLevelState tmpLevel = (eLevelState)EnumHelper.EnumValue(typeof(eLevelState), go.name, eLevelState.Max.ToString());

        DataDungeon.eDungeonID dungeonID = RaidLevel2DungeonID(currentMode, monster, tmpLevel);
        if (dungeonID != DataDungeon.eDungeonID.DUNGEON_MAX)
        {
            currentLevel = tmpLevel;
            // currentLevel is stored as soon as the dungeon exists, even if a later check below
            // stops entry.
            EContentsByLastDungeon lastDungeon = RaidLevel2Contents(currentMode, monster, currentLevel);
            if (lastDungeon != EContentsByLastDungeon.Max)
            {
                if (currentMode == eMode.Multi)
                {
                    // Multi mode passes the dungeon through the static UIRaid.DungeonID before the
                    // raid window is activated.
                    if (Root.Instance.UserInfo.IsEnterContentByLastDungeon(lastDungeon) == false)
                    {
                        return;
                    }

                    UIRaid.DungeonID = (int)dungeonID;

                    uiRaid.gameObject.SetActive(true);
                }
                else if (currentMode == eMode.Single)
                {
                    DataDungeon dungenData = DataDungeon.GetByEnumID(dungeonID.ToString());
                    if (dungenData != null)
                    {
                        int dungeonEnterCount = Root.Instance.UserInfo.GetDungeonEnterCount((int)dungenData.GetBATTLEAREA_ID().GetID());
                        // Single mode refuses entry once used entries reach the allowed count,
                        // showing the dungeon name above the error text.
                        if (dungeonEnterCount >= dungenData.GetENTER_COUNT())
                        {
                            string result = string.Format("[{0}]\n\n{1}", dungenData.GetNAME(), Localization.instance.Get("ERROR_GAME_SINGLERAID_ENTERCOUNT_ZERO"));
                            MessageBoxHelper.ShowMessageBox_OneButton(Localization.instance.Get("ALERT"), result, Localization.instance.Get("CONFIRM"));
                            return;
                        }

                        if (Root.Instance.UserInfo.IsEnterContentByLastDungeon(lastDungeon) == false)
                        {
                            return;
                        }

                        // The dungeon is set before activation so the single-raid window opens
                        // with it.
                        uiSingleRaid.Set((uint)dungeonID);

                        uiSingleRaid.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    void OnClickChargeStamina(GameObject go)
    {
        // The charge button is two levels below its monster child, whose name gives the monster.
        Monster tmpMonster = (Monster)EnumHelper.EnumValue(typeof(Monster), go.transform.parent.parent.name, Monster.Max.ToString());
        if (tmpMonster != Monster.Max)
        {
            // Always uses the single-mode Easy dungeon, the same one whose stamina is shown.
            DataDungeon.eDungeonID dungeonID = RaidLevel2DungeonID(eMode.Single, tmpMonster, eLevelState.Easy);
            DataDungeon dungeon = DataDungeon.GetByEnumID(dungeonID.ToString());
            if (dungeon != null)
            {
                int resetCount = Root.Instance.UserInfo.GetDungeonEnterResetCount((int)dungeon.GetBATTLEAREA_ID().GetID());

                DataBalance limitCount = DataBalance.GetByEnumID("USER_VIP_SINGLE_RAID_LIMITED_COUNT");
                // A purchase is offered while the VIP level's limit is above the resets already
                // done. The cost is the balance entry at index resetCount, so the first purchase
                // uses GetLEVEL(0).
                if (limitCount.GetLEVEL(Root.Instance.UserInfo.VipLevel) > resetCount)
                {
                    DataBalance cash = DataBalance.GetByEnumID("USER_VIP_SINGLE_RAID_BUY_COST");
                    int nowCash = cash.GetLEVEL(resetCount);

                    string message = string.Format(Localization.instance.Get("MSG_QUESTION_REFRESH_DAILYDUNGEON"), nowCash, resetCount);
                    message = string.Format("[{0}]\n\n{1}", dungeon.GetNAME(), message);

                    // The data string carries "cost;dungeonID" to the callback, which acts only on
                    // button index 1.
                    MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", message, "NO", "YES", OnMessageBoxCallback_RefreshEnterCount, string.Format("{0};{1}", nowCash, (int)dungeonID));
                    return;
                }
                else
                {
                    // When the limit is reached, the next VIP level with a higher limit is
                    // suggested; a negative result means no level offers more.
                    int level = GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, limitCount);
                    if (level >= 0)
                    {
                        MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", string.Format(Localization.instance.Get("ERROR_GAME_NOTENOUGH_VIPLEVEL"), level.ToString()), "NO", "SHOW_VIP", OnMessageBoxCallback_ShowVip);
                    }
                    else
                    {
                        MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CANNOT_PURCHASED", "CONFIRM");
                    }
                }
            }
        }
    }

    void OnMessageBoxCallback_RefreshEnterCount(int buttonIndex, string data)
    {
        if (buttonIndex == 1)
        {
            // Parses the "cost;dungeonID" string built in OnClickChargeStamina. If either field
            // fails to parse, the method stops without a request.
            string[] splitedData = data.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

            int requiredCash = int.MaxValue;
            if (splitedData.Length > 0 && int.TryParse(splitedData[0], out requiredCash))
            {
                // Cash is checked locally first; too little cash opens the recharge prompt instead
                // of calling the server.
                if (requiredCash > Root.Instance.UserInfo.Cash)
                {
                    MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge, ((int)MessageBox_N.Recharge.shop).ToString());

                    return;
                }

                uint dungeonID = 0;
                if (splitedData.Length > 1 && uint.TryParse(splitedData[1], out dungeonID))
                {
                    // The server is sent the dungeon ID, not the battle-area ID used for counting
                    // entries.
                    NetworkManager.Instance.Call(OnNetworkCallback_ResetEnterCount, "DungeonService.resetEnterCount", (int)dungeonID);
                }
            }
        }
    }

    void OnMessageBoxCallback_ShowVip(int buttonIndex, string data)
    {
        if (buttonIndex == 1)
        {
            DataBalance limitCount = DataBalance.GetByEnumID("USER_VIP_SINGLE_RAID_LIMITED_COUNT");
            GameHelper.ShowVipBenefit(GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, limitCount));
        }
    }

    void OnNetworkCallback_ResetEnterCount(System.Collections.Hashtable result)
    {
        // The reply replaces the retry table and cash. "cash" is read as a boxed long and narrowed
        // to int. The stamina view and top menu are then redrawn.
        Root.Instance.UserInfo.DungeonRetry = (System.Collections.Hashtable)result["dungeonRetry"];

        // 현재 비용 표기
        Root.Instance.UserInfo.SetCash((int)((long)result["cash"]));

        OnRefreshSingleRaidInfo();

        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
