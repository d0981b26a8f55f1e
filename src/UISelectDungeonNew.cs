/*
 * Drives a dungeon-selection window for one battle area. SetDungeon builds one list row per
 * dungeon, marks each row locked, cleared or new against the user's last cleared dungeon id, and
 * picks a default. It then hands that dungeon to OnSelectDungeon, which highlights the row, fills
 * the drop-item list and shows the stamina cost. OnEnable rebuilds from the last battle's dungeon
 * when no area is set, and OnDisable clears the ids unless SetDungeon was told to keep them. The
 * click handlers either start a run through the ally-selection window or spend dungeon tickets on
 * an instant clear. The server callback for an instant clear writes gold, stamina, exp and rewards
 * into the user info and opens a drop summary window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements the <see cref="UISelectDungeonNew" />
///
/// 2013.11.04
/// 유저 던전선택 화면
///
/// 2014.12.12
/// UI 개편에 따라 흐름도 바뀜
/// 이제 스테이지를 선택하는게 아니라 Battle Area를 선택해서 던전을 선택하게됨
/// 
/// 2014.04.08
/// 마우스 OnMouseUp를 UIManager에서 제거하면서 이 함수들의 이벤트를 변경
/// </summary>
public class UISelectDungeonNew : UIManager
{
    #region Public Field

    /// <summary>
    /// Shows the stamina cost of the selected dungeon; OnSelectDungeon rewrites it on each
    /// successful selection.
    /// </summary>
    public UILabel labelCostStamina;

    protected bool initialized = false;

    /// <summary>
    /// Draggable panel that OnRestrictList springs vertically so the selected row is brought into
    /// view.
    /// </summary>
    public UIDraggablePanel panelDungeon;

    /// <summary>
    /// One row per dungeon, added under the dungeon id as text. OnClickDungeonListItem expects the
    /// clicked object's name to parse back to that id.
    /// </summary>
    public XSUIList listDungeon;

    public UILabel labelBattleAreaName;
    public UILabel labelBattleAreaDesc;

    public UILabel labelDungeonTicketCount;
    public UILabel labelInfo;

    /// <summary>
    /// Zero means no area is loaded: OnEnable then rebuilds from the last battle's dungeon.
    /// OnDisable sets it back to zero when disalbleResetIDs is true.
    /// </summary>
    public uint battleAreaID = 0;
    /// <summary>
    /// Id that the enter and ticket handlers act on. OnSelectDungeon sets it only for an unlocked
    /// dungeon, and OnEnable also assigns it directly.
    /// </summary>
    public uint selelectDungeonID = 0;

    /// <summary>
    /// SetNavigate reads indexes 0 to 3 (unit upgrade, equipment level-up, nation skill, mail), so
    /// the array needs at least four slots. Any slot may be null and is then skipped.
    /// </summary>
    public GameObject[] goNavigation;

    /// <summary>
    /// Filled with the deck's first character by OnClickInventory before the detail window is
    /// shown.
    /// </summary>
    public UICharacterDetailInfo uiCharacterDetailInfo = null;

    #endregion

    #region Private Field

    /// <summary>
    /// Kept in the same order as the rows of listDungeon. OnSelectDungeon pairs the two by index,
    /// so both must be rebuilt together.
    /// </summary>
    private List<DataDungeon> dungeonList = new List<DataDungeon>();

    /// <summary>
    /// Last battle's dungeon, set by OnEnable. SetDungeon uses it as the default selection when no
    /// navigated dungeon id is set.
    /// </summary>
    private uint firstDungeonID = 0;
    /// <summary>
    /// Row index of the default selection, written during SetDungeon and read by OnRestrictList to
    /// compute the scroll offset.
    /// </summary>
    private int selectedDungeonIdx = 0;

    /// <summary>
    /// Reward list rebuilt by SetDropItemInfo for the selected dungeon.
    /// </summary>
    public XSUIList listDropItem;

    public XSUIState bestRating;

    /// <summary>
    /// Instant-clear buttons that spend one or five tickets. SetDungeon hides them in an area of
    /// type 3.
    /// </summary>
    public GameObject btnGetOnce;
    public GameObject btnGetFive;

    /// <summary>
    /// Hidden by SetDungeon, then shown by OnSelectDungeon only when the chosen dungeon has type 3.
    /// </summary>
    public GameObject btnTipBoard;

    /// <summary>
    /// Set just before the instant-clear request and read in its callback to lower the local ticket
    /// count by the same amount.
    /// </summary>
    private int usedTicketCount = 0;

    private enum Type
    {
        Unit,
        Inventory,
        NationSkill,
        Mail
    }

    /// <summary>
    /// Copied from the last SetDungeon call. When true, OnDisable clears the ids and both lists;
    /// when false, they survive until the next enable.
    /// </summary>
    private bool disalbleResetIDs = true;

    #endregion

    #region Function Override
    public override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        // A zero area id means no caller set an area, so the window restores the area of the
        // dungeon in the current battle info.
        if (battleAreaID == 0)
        {
            // 배틀에 갔다가 Stage를 선택하고 이쪽으로 돌아왔을때
            BattleInfo battleInfo = GameDataManager.Instance.GetBattleInfo();
            // Must be set before SetDungeon runs so that its default-selection logic picks this
            // dungeon.
            firstDungeonID = battleInfo.DataDungeon.GetID();

            // Passing 0 as the selected id makes SetDungeon fall back to its computed default.
            SetDungeon(battleInfo.DataDungeon.GetBATTLEAREA_ID().GetID(), 0, true);
            // Assigned directly so the id holds the battle's dungeon even when OnSelectDungeon
            // returned early because that dungeon is locked.
            selelectDungeonID = battleInfo.DataDungeon.GetID();
        }

        // ScrollIndicater 적용
        listDungeon.repositionOnLateUpdate = true;
        // After each list reposition, OnRestrictList scrolls the panel to the selected row.
        listDungeon.repositionCallback = new XSUIList.CallbackType(OnRestrictList);

        // Moves the drop-list panel back to its origin and zeroes the clip offset in x and y while
        // keeping the clip size in z and w. The list therefore starts scrolled to its first entry.
        listDropItem.transform.parent.localPosition = Vector3.zero;
        Vector4 clipRange = listDropItem.transform.parent.GetComponent<UIPanel>().clipRange;
        listDropItem.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(0.0f, 0.0f, clipRange.z, clipRange.w);

        // Both lists stay inactive (OnDisable turns them off) until ListsActive runs 0.1 seconds
        // later.
        Invoke("ListsActive", 0.1f);
    }

    void OnDisable()
    {
        // The lists are deactivated on every disable, but ids and items are cleared only when the
        // last SetDungeon call allowed it.
        if(disalbleResetIDs)
        {
            battleAreaID = 0;
            selelectDungeonID = 0;
            firstDungeonID = 0;
            if (listDungeon != null)
                listDungeon.ClearItems();

            if (listDropItem != null)
                listDropItem.ClearItems();
        }

        if(listDropItem != null)
            listDropItem.gameObject.SetActive(false);

        if(listDungeon != null)
            listDungeon.gameObject.SetActive(false);
    }
    //---------------------------------------------------------------------------------
    private void OnTopPosition( )
    {
        SetNavigate( );
    }
    private void ListsActive()
    {
        listDropItem.gameObject.SetActive(true);
        listDungeon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the dungeon rows for an area and selects one. It returns false without touching the
    /// rows when the area id is unknown. When the area has no dungeons it also returns false, but
    /// battleAreaID, the buttons and the header labels have already been updated. A nonzero
    /// selectDungeonID is honoured only if it belongs to this area.
    /// </summary>
    public virtual bool SetDungeon(uint battleAreaID, uint selectDungeonID = 0, bool disableResetIDs = true)
    {
        disalbleResetIDs = disableResetIDs;

        DataBattleArea battleArea = DataBattleArea.GetByID(battleAreaID);

        if (battleArea == null)
        {
            Debug.LogError("Not Exist BattleArea" + battleAreaID);
            return false;
        }

        // Stored only after the area lookup succeeds, so an unknown id leaves the previous area in
        // place.
        this.battleAreaID = battleAreaID;

        // 튜토리얼일때 던전 초기화 버튼 비활성화
        if (battleArea.GetTYPE() == 3)
        {
            btnGetOnce.SetActive(false);
            btnGetFive.SetActive(false);
            labelDungeonTicketCount.transform.parent.gameObject.SetActive(false);
            labelInfo.gameObject.SetActive(false);
        }
        else
        {
            btnGetOnce.SetActive(true);
            btnGetFive.SetActive(true);
            labelDungeonTicketCount.transform.parent.gameObject.SetActive(true);
            // The ticket count is reread from user info on each rebuild of an area that is not of
            // type 3.
            labelDungeonTicketCount.text = Root.Instance.UserInfo.GetDungeonTicketCount().ToString();
            labelInfo.gameObject.SetActive(true);
        }

        // Hidden here; OnSelectDungeon turns it back on only for a dungeon of type 3.
        btnTipBoard.SetActive(false);
        labelBattleAreaName.text = battleArea.GetNAME();
        labelBattleAreaDesc.text = battleArea.GetDESC();

        Dictionary<uint, DataDungeon> dungeonDic = GameHelper.GetDungeonByBattleAreaID(battleAreaID);

        if (dungeonDic.Count <= 0)
        {
            Debug.LogError("Not Exist Battle" + battleAreaID);
            return false;
        }

        uint defaultSelectID = 0;

        listDungeon.ClearItems();
        dungeonList.Clear();

        int i = 0;
        // Index of the last row, which gets the boss icon instead of the battleground sprite. With
        // five dungeons this is 4.
        int dungeonCount = dungeonDic.Count - 1;

        foreach (DataDungeon dungeonData in dungeonDic.Values)
        {
            string name = dungeonData.GetID().ToString();
            dungeonList.Add(dungeonData);

            GameObject item = listDungeon.AddItem(name);
            item.SetActive(true);

            // Default priority: the navigated dungeon id, then firstDungeonID, then the last row
            // whose id is at most LastDungeonID. In a type-3 area that last case is every row, so
            // the last row wins. Example: LastDungeonID 103 and rows 101 to 105 give default 103
            // and index 2.
            if (UIMaterialNavigate.navigatedDungeonID != 0)
            {
                defaultSelectID = UIMaterialNavigate.navigatedDungeonID;
            }
            else
            {
                if (firstDungeonID != 0)
                {
                    defaultSelectID = firstDungeonID;
                }
                else
                {
                    if ((long)dungeonData.GetID() <= Root.Instance.UserInfo.LastDungeonID ||
                        dungeonData.GetBATTLEAREA_ID().GetTYPE() == 3)
                    {
                        defaultSelectID = dungeonData.GetID();
                    }
                }
            }

            // The index follows the default only on the row whose id matches it. A default id not
            // present in this area leaves the index unchanged.
            if (defaultSelectID == dungeonData.GetID())
            {
                selectedDungeonIdx = i;
            }

            // Child controls are found by name inside each row prefab, so the prefab must contain
            // DungeonState, State, Normal and imgIcon.
            XSUIState stateControll = GetControlComponent<XSUIState>("DungeonState", item);
            XSUIState btn = GetControlComponent<XSUIState>("State", item);
            XSUIState stateSoul = GetControlComponent<XSUIState>("Normal", item);
            UISprite sprIcon = GetControlComponent<UISprite>("imgIcon", item);

            // Every row starts unselected; OnSelectDungeon later marks the chosen one.
            btn.SetActive("Normal");

            if (dungeonCount == i)
            {
                sprIcon.spriteName = "IconArea_boss";
            }
            else
            {
                sprIcon.spriteName = GameHelper.GetDungeonSpriteNameByBattlePrefab(dungeonData.GetBATTLEGROUND_PREFAB_NAME());
            }

            UILabel stateDungeonName = GetLabel("Info", item);
            // The chapter number is the 1-based row position, not the dungeon id.
            stateDungeonName.text = "Chapter " + (i + 1);

            GameObject imgDungeonBossIcon = GetControlGameObject("CharacterFrame", item);

            if (dungeonData.GetDUNGEON_BOSS_MONSTER_ID() != null)
            {
                imgDungeonBossIcon.SetActive(true);
                UIManagerHelper.SetCharacterFrameLowByID(imgDungeonBossIcon, dungeonData.GetDUNGEON_BOSS_MONSTER_ID().GetID(), false, true);
                // The frame's parent object is renamed to the boss monster id.
                imgDungeonBossIcon.transform.parent.gameObject.name = dungeonData.GetDUNGEON_BOSS_MONSTER_ID().GetID().ToString();
            }
            else
            {
                imgDungeonBossIcon.SetActive(false);
            }

            bool isLock = false;

            // 선행던전을 깼는지 확인
            if (dungeonData.GetOPEN_TRIGGER_DUNGEON_ID() != null)
            {
                // A dungeon with an open trigger is locked while its trigger dungeon id is above
                // the user's last cleared id.
                if ((long)dungeonData.GetOPEN_TRIGGER_DUNGEON_ID().GetID() > Root.Instance.UserInfo.LastDungeonID)
                {
                    stateControll.SetActive("Lock");
                    isLock = true;
                }

                // A dungeon with an open trigger moves the default to itself while the default is
                // not above the trigger id, and sets the selected index to this row whether or not
                // it is locked.
                defaultSelectID = (defaultSelectID <= dungeonData.GetOPEN_TRIGGER_DUNGEON_ID().GetID()) ? dungeonData.GetID() : defaultSelectID;
                selectedDungeonIdx = i;
            }
            else
            {
                // A dungeon without a trigger is locked while its own id is above the last cleared
                // id. Example: with LastDungeonID 103, dungeon 104 is locked and 103 is open.
                if ((long)dungeonData.GetID() > Root.Instance.UserInfo.LastDungeonID)
                {
                    stateControll.SetActive("Lock");
                    isLock = true;
                }
            }

            // 진행도
            if (dungeonData.GetOPEN_TRIGGER_DUNGEON_ID() != null)
            {
                // Dungeons with an open trigger show no progress badge.
                stateSoul.SetActive("None");
            }
            else
            {
                if (isLock == false)
                {
                    stateControll.SetActive("Normal");

                    // The Clear child is kept so its BestRating state can be found. Switching to
                    // New afterwards replaces the Clear state.
                    GameObject go = stateSoul.SetActive("Clear");

                    // Equal to the last cleared id marks the newest reachable dungeon, which shows
                    // New instead of a rating.
                    if ((long)dungeonData.GetID() == Root.Instance.UserInfo.LastDungeonID )
                    {
                        stateSoul.SetActive("New");
                    }
                    else
                    {
                        XSUIState BestRating = GetControlComponent<XSUIState>("BestRating", go); ;

                        if (GameHelper.IsNormalDungeon(dungeonData.GetID()))
                        {
                            BestRating.gameObject.SetActive(true);

                            // The rating lookup uses the dungeon id minus 800001, the same offset
                            // OnUseDungeonTicket applies before its three-star check.
                            int dungeon = (int)dungeonData.GetID() - 800001;

                            if (Root.Instance.UserInfo != null)
                            {
                                int rating = Root.Instance.UserInfo.GetDungeonRating(dungeon);
                                BestRating.SetActive(rating.ToString());
                            }
                        }
                        else
                        {
                            BestRating.gameObject.SetActive(false);
                        }
                    }
                }
            }

            // 네비게이션 표시
            GameObject imgNavigation = GetControlGameObject("Navigate", item);

            // Only the row whose id equals the navigated dungeon id shows the navigation marker.
            imgNavigation.SetActive(dungeonData.GetID() == UIMaterialNavigate.navigatedDungeonID);

            i++;
        }

        // Short-circuit evaluation means the lookup of selectDungeonID happens only when it is
        // nonzero. An id from another area falls back to the computed default.
        if(selectDungeonID == 0 || battleAreaID != DataDungeon.GetByID(selectDungeonID).GetBATTLEAREA_ID().GetID())
            OnSelectDungeon(defaultSelectID);
        else
            OnSelectDungeon(selectDungeonID);

        return true;
    }

    /// <summary>
    /// Scrolls the dungeon panel so the selected row is in view, measured in grid cells from the
    /// panel's origin.
    /// </summary>
    private void OnRestrictList()
    {
        int moveIndex = 0;

        if (Root.Instance.UserInfo != null && Root.Instance.UserInfo.isCompleteTutorial == false)
        {
            // During the tutorial, the list shifts by one cell once the tutorial pointer index is
            // above 3, and stays at the origin otherwise.
            moveIndex = Root.Instance.tutorialUIManager != null && Root.Instance.tutorialUIManager.currentPointIndex > 3 ? -1 : 0;
        }
        else
        {
            // moveIndex = min(rowCount, 3) - (selectedIdx + 1), then clamped so it is never
            // positive. Example: 10 rows with index 6 gives 3 - 7 = -4, so the panel moves up four
            // cells. Index 1 gives 1, which is clamped to 0 and causes no scroll.
            int currentSelectionIndex = selectedDungeonIdx + 1;
            int maxSelectionIndex = Math.Min(listDungeon.GetItemCount(), 3);

            moveIndex = maxSelectionIndex - currentSelectionIndex;
            moveIndex = (0 - moveIndex) >= 0 ? moveIndex : 0;
        }

        UIGrid uiGrid = listDungeon.gameObject.GetComponent<UIGrid>();

        // Multiplying by -1 turns the negative moveIndex into an upward offset of cellHeight per
        // row. Only y changes; x and z are kept.
        Vector3 target = new Vector3(panelDungeon.panel.cachedTransform.localPosition.x,
            panelDungeon.originLocalPosition.y + uiGrid.cellHeight * moveIndex * -1.0f,
            panelDungeon.panel.cachedTransform.localPosition.z);
        SpringPanel.Begin(panelDungeon.gameObject, target, 8f);
    }
    
    // 던전보상 출력
    private void SetDropItemInfo(uint id)
    {
        List<uint> dropItemList = GameDropHelper.GetDropItemByDungeonID(id);

        listDropItem.ClearItems();

        // 이벤트 드랍 아이템
        if (HotTime.isEventShopItemDrop(ECompletionType.BuffEventShop))
        {
            GameObject it = listDropItem.AddItem(HotTime.CurrentEventItemID.ToString());
            XSUIState drop = it.GetComponent<XSUIState>();
            GameObject childDrop = drop.SetActive("Item");
            childDrop.GetComponent<UIItemFrame>().Setup(HotTime.CurrentEventItemID, 0, UIItemFrame.EStateCurrent.Normal, true);
        }

        // 재료아이템 먼저
        foreach (uint itemID in dropItemList)
        {
            EBattleRewardType type = GameHelper.GetBattleRewardTypeByID(itemID);

            if (type == EBattleRewardType.Material || type == EBattleRewardType.Equipment)
            {
                GameObject it = listDropItem.AddItem(itemID.ToString());
                XSUIState drop = it.GetComponent<XSUIState>();
                GameObject childDrop = drop.SetActive("Item");
                childDrop.GetComponent<UIItemFrame>().Setup(itemID, 0, UIItemFrame.EStateCurrent.Normal, true);
            }
        }
        // 캐릭터
        foreach (uint itemID in dropItemList)
        {
            EBattleRewardType type = GameHelper.GetBattleRewardTypeByID(itemID);

            if (type == EBattleRewardType.Character)
            {
                GameObject it = listDropItem.AddItem(itemID.ToString());
                XSUIState drop = it.GetComponent<XSUIState>();
                GameObject childDrop = drop.SetActive("Character");
                childDrop.GetComponent<UICharacterFrameLow>().Setup(itemID, 1, 0, 0, null, true);
            }
        }

        // Repositions once after all entries are added so the grid lays out the new items.
        listDropItem.OnReposition();

        // Ticket labels are written only for normal dungeons; other dungeons keep whatever text
        // the buttons had.
        if (GameHelper.IsNormalDungeon(id))
        {
            GetLabel("TicketValue", btnGetOnce).text = "1";
            GetLabel("TicketValue", btnGetFive).text = "5";
        }
    }

    // 던전선택
    private void OnSelectDungeon(uint id)
    {
        DataDungeon dungeonData = DataDungeon.GetByID(id);

        // The tip board is shown only for a dungeon of type 3.
        btnTipBoard.SetActive(dungeonData.GetTYPE() == 3);

        bool isLock = false;

        // 선행던전을 깼는지 확인
        if (dungeonData.GetOPEN_TRIGGER_DUNGEON_ID() != null)
        {
            if ((long)dungeonData.GetOPEN_TRIGGER_DUNGEON_ID().GetID() > Root.Instance.UserInfo.LastDungeonID)
            {
                isLock = true;
            }
        }
        else
        {
            if ((long)dungeonData.GetID() > Root.Instance.UserInfo.LastDungeonID)
            {
                isLock = true;
            }
        }

        if (isLock)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_LOCK_DUNGEON", "CONFIRM", null, string.Empty);
            return;
        }

        // Walks dungeonList and listDungeon rows by the same index, relying on SetDungeon having
        // built them in the same order. An id not in the list still gets stored, but no row is
        // highlighted and the drops are not rebuilt.
        for (int i = 0; i < dungeonList.Count; i++)
        {
            GameObject item = listDungeon.GetItemByIndex(i);

            XSUIState btn = GetControlComponent<XSUIState>("State", item);
            btn.SetActive("Normal");

            if (dungeonList[i].GetID() == id)
            {
                btn.SetActive("Selected");
                SetDropItemInfo(id);
            }
        }

        selelectDungeonID = id;
        this.labelCostStamina.text = DataDungeon.GetByID(selelectDungeonID).GetCOST_STAMINA().ToString();
    }

    // 네비게이션 ON/OFF
    private void SetNavigate()
    {
        // 유닛강화
        if (goNavigation[0] != null)
        {
            goNavigation[0].SetActive(false);

            if (SettingPrefs.Instance.GameAlarm == false)
            {
                List<CharInfo> list = Root.Instance.UserInfo.characterListRef;
                if (list != null)
                {
                    foreach (CharInfo cInfo in list)
                    {
                        if (Root.Instance.UserInfo.IsSettingDeck(cInfo))
                        {
                            if (NavigateHelper.UpgradeIsPossibleCharacter(cInfo))
                            {
                                goNavigation[0].SetActive(true);
                                break;
                            }
                        }
                    }
                }
            }
        }

        // 장비레벨업
        if (goNavigation[1] != null)
        {
            goNavigation[1].SetActive(false);

            if (SettingPrefs.Instance.GameAlarm == false)
            {
                List<CharInfo> list = Root.Instance.UserInfo.characterListRef;
                if (list != null)
                {
                    foreach (CharInfo info in list)
                    {
                        if (Root.Instance.UserInfo.IsSettingDeck(info))
                        {
                            if (NavigateHelper.UpgradeIsPossibleCharacterEquip(info))
                            {
                                goNavigation[1].SetActive(true);
                                break;
                            }
                        }
                    }
                }
            }
        }

        // 국가스킬
        if (goNavigation[2] != null)
        {
            goNavigation[2].SetActive(false);

            if (SettingPrefs.Instance.GameAlarm == false)
            {
                if (NavigateHelper.UpgradeIsPossibleNationSkill())
                {
                    goNavigation[2].SetActive(true);
                }
            }
        }

        // 메일
        if (goNavigation[3] != null)
        {
            goNavigation[3].SetActive(false);

            if (SettingPrefs.Instance.GameAlarm == false)
            {
                // The mail badge depends only on the count of unconfirmed mail being above zero.
                if (MailInfo.notConfirmCount > 0)
                {
                    goNavigation[3].SetActive(true);
                }
            }
        }
    }

    #region Event
    private void OnClickBack(GameObject go)
    {
        // Deactivating the window runs OnDisable, which may clear the selected ids.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks stamina, then character slots, then item slots, and stops at the first failure. It
    /// then passes the dungeon to the ally window and opens it, or starts directly through
    /// OnQuickStart when no ally is available. Nothing happens when the ally window is not found.
    /// </summary>
    private void OnClickEnter(GameObject go)
    {
        DataDungeon dungeon = DataDungeon.GetByID(selelectDungeonID);

        // Stamina equal to the cost is allowed. Example: stamina 5 with cost 5 passes, while
        // stamina 4 is refused and offers the shop.
        if (Root.Instance.UserInfo.Stamina - dungeon.GetCOST_STAMINA() < 0)
        {
            MessageBoxHelper.ShowMessageBoxKey_TwoButton(
                "CONFIRM",
                "ERROR_GAME_NOTENOUGH_STAMINA",
                "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge, string.Empty);
            return;
        }

        if (Root.Instance.UserInfo.isEnoughCharacterInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CHARACTER_SLOT_IS_FULL", "CONFIRM", null, string.Empty);
            return;
        }

        if (Root.Instance.UserInfo.isEnoughItemInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM", null, string.Empty);
            return;
        }

        UISelectAlly selectAlly = UIWindowManager.Instance.GetUIWindowComponent<UISelectAlly>("SelectAlly");
        if (selectAlly != null)
        {
            selectAlly.Set(selelectDungeonID);

            bool hasAlly = false;
            // During the tutorial, the tutorial manager decides whether an ally is used. Otherwise
            // an ally exists when the own and shared ally counts sum above zero, or when the
            // automatic service is available.
            if (Root.Instance.UserInfo != null  && Root.Instance.UserInfo.isCompleteTutorial == false)
            {
                if (Root.Instance.tutorialUIManager != null)
                {
                    hasAlly = Root.Instance.tutorialUIManager.isUseAlly;
                }
            }
            else
            {
                hasAlly = (Root.Instance.UserInfo.GetMyAllyKeys().Count + ExosAlly.ExosAllies.Count > 0) || AutomaticDef.Service.isAvailable;
            }
            if (hasAlly)
                selectAlly.gameObject.SetActive(true);
            else
                selectAlly.OnQuickStart( );
        }
    }

    private void OnClickHome(GameObject go)
    {
        UIWindowManager.Instance.OnHideAllWindow();
        UIWindowManager.Instance.OnShowUIWindow("LobbyMain");
    }

    private void OnClickUnit(GameObject go)
    {
        UIWindowManager.Instance.OnShowUIWindow("Unit");
    }

    private void OnClickInventory(GameObject go)
    {
        // 대표캐릭터
        CharInfo info = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos()[0];
        // Editing is allowed unless the user is visiting another user.
        uiCharacterDetailInfo.SetChar(info, !Root.IsVisitUser, UICharacterDetailInfo.ESideInfo.Info);
        UIWindowManager.Instance.OnShowUIWindow("CharacterDetailInfo");
    }

    private void OnClickNationSkill(GameObject go)
    {
        UIWindowManager.Instance.OnShowUIWindow("NationSkillInfo");
    }

    private void OnClickDungeonListItem(GameObject go)
    {
        Debug.Log("OnClickDungeonListItem : " + go.name);

        uint id;
        // Names that don't parse as a uint are ignored, and reclicking the selected dungeon does
        // nothing.
        if (uint.TryParse(go.name, out id))
        {
            if (selelectDungeonID == id)
                return;

            OnSelectDungeon(id);

            // Resets the drop panel scroll and clip offset the same way OnEnable does, so the new
            // drop list starts at its top.
            listDropItem.transform.parent.localPosition = Vector3.zero;
            Vector4 clipRange = listDropItem.transform.parent.GetComponent<UIPanel>().clipRange;
            listDropItem.transform.parent.GetComponent<UIPanel>().clipRange = new Vector4(0.0f, 0.0f, clipRange.z, clipRange.w);
        }
    }

    /// <summary>
    /// Requests an instant clear of the selected dungeon for repeatCount runs. Checks run in order:
    /// rating of at least three stars, stamina for all runs, then tickets. Example: cost 6 with 5
    /// runs needs 30 stamina and 5 tickets. The play record is reset and filled before the call so
    /// the callback can add rewards to it.
    /// </summary>
    private void OnUseDungeonTicket(int repeatCount)
    {
        int dungeon = (int)selelectDungeonID - 800001;

        // The star check is skipped entirely when UserInfo is null.
        if (Root.Instance.UserInfo != null)
        {
            int rating = Root.Instance.UserInfo.GetDungeonRating(dungeon);

            // 3스타가 아니라면
            if (rating < 3)
            {
                MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_CANNOT_INSTANCECLEAR", "CONFIRM", null, string.Empty);
                return;
            }
        }

        int cost = DataDungeon.GetByID(selelectDungeonID).GetCOST_STAMINA();

        if (Root.Instance.UserInfo.Stamina < cost * repeatCount)
        {
            MessageBoxHelper.ShowMessageBoxKey_TwoButton(
                "CONFIRM", 
                "ERROR_GAME_NOTENOUGH_STAMINA", 
                "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge, string.Empty);
            return;
        }

        if (Root.Instance.UserInfo.GetDungeonTicketCount() < repeatCount)
        {
            MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", "ERROR_GAME_NOTENOUGH_DUNGEONTICKET", "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge, 1.ToString());
            return;
        }

        PlayRecordInfo playRecordInfo = GameDataManager.Instance.GetPlayRecordInfo();
        playRecordInfo.Reset();
        playRecordInfo.clearDungeonID = selelectDungeonID;
        playRecordInfo.ClearCount = repeatCount;

        // The dungeon-clear and buff completion strings are joined with ';'. Duplicates are
        // removed before they are attached as the checkCompletions payload of the next call.
        string conditionValue = CompletionHelper.checkCompletionByClearDungeon();
        string checkBuff = CompletionHelper.checkBuff();
        if (checkBuff != String.Empty)
        {
            if (conditionValue != String.Empty)
                conditionValue += ";";

            conditionValue += checkBuff;
        }

        if (conditionValue != String.Empty)
        {
            conditionValue = CompletionHelper.Distinct(conditionValue);
            NetworkManager.Instance.AddPayload("checkCompletions", conditionValue);
        }

        // Stored before the request because the callback only receives the server result.
        usedTicketCount = repeatCount;

        NetworkManager.Instance.Call(OnNetworkCallback_InstantClearDungeon, "DungeonService.instantClearDungeon",
            selelectDungeonID, repeatCount);
    }

    private void OnClickGetOnce(GameObject go)
    {
        Debug.Log("OnClickBtnGetOnce : " + go.name);

        // Both inventory checks run before OnUseDungeonTicket, so a full inventory stops the
        // request before any star, stamina or ticket check.
        if (Root.Instance.UserInfo.isEnoughCharacterInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CHARACTER_SLOT_IS_FULL", "CONFIRM", null, string.Empty);
            return;
        }

        if (Root.Instance.UserInfo.isEnoughItemInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM", null, string.Empty);
            return;
        }

        OnUseDungeonTicket(1);
    }

    private void OnClickGetFive(GameObject go)
    {
        Debug.Log("OnClickBtnGetFive : " + go.name);

        // Five runs need VIP level 3. The message is formatted with the required level and the
        // user's current level.
        if (Root.Instance.UserInfo.VipLevel < 3)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", string.Format(Localization.Localize("MSG_ERROR_CANNOT_VIPLEVEL"), 3, Root.Instance.UserInfo.VipLevel), "CONFIRM", null, string.Empty);
            return;
        }

        if (Root.Instance.UserInfo.isEnoughCharacterInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CHARACTER_SLOT_IS_FULL", "CONFIRM", null, string.Empty);
            return;
        }

        if (Root.Instance.UserInfo.isEnoughItemInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM", null, string.Empty);
            return;
        }

        OnUseDungeonTicket(5);
    }

    /// <summary>
    /// Applies an instant-clear result to local state. Gold and stamina are set to the server
    /// totals. The ticket count drops locally by usedTicketCount. Each entry in rewardAllInfos
    /// becomes one summary entry, and rewardExtraInfos becomes one extra entry. Finally, refresh
    /// events and collection completions are sent.
    /// </summary>
    private void OnNetworkCallback_InstantClearDungeon(Hashtable result)
    {
        PlayRecordInfo playRecordInfo = GameDataManager.Instance.GetPlayRecordInfo();

        // The exp gain must be computed before Exp is overwritten below. Example: a server total
        // of 1200 against a local 1000 gives 200.
        int addExp = (int)(long)result["userExp"] - Root.Instance.UserInfo.Exp;
        Root.Instance.UserInfo.Gold = (int)(long)result["gold"];
        Root.Instance.UserInfo.Stamina = (int)(long)result["restStamina"];
        if (SettingPrefs.Instance.LocalPushAlarm)
            LocalPush.GetInstance().RechargedStaminaPushOn();

        Root.Instance.UserInfo.SetDungeonTicketCount(Root.Instance.UserInfo.GetDungeonTicketCount() - usedTicketCount);

        // Exp Rewarded
        int prevUserLevel = Root.Instance.UserInfo.Level;
        Root.Instance.UserInfo.Exp = (int)(long)result["userExp"];

        // levelup
        if (Root.Instance.UserInfo.Level > prevUserLevel)
            Messenger<UILevelUpDialog.ELevelUp, int, int>.Broadcast("OnShowLevelUp", UILevelUpDialog.ELevelUp.User, prevUserLevel, Root.Instance.UserInfo.Level);

        UIInstantDropInfo uiDropInfo = UIWindowManager.Instance.GetUIWindowComponent<UIInstantDropInfo>("InstantDropInfo");
        // Both summary lists are cleared so that only this result is shown.
        uiDropInfo.listInstantDropInfoItem.Clear();
        uiDropInfo.listExtraInstantDropInfoItem.Clear();

        uiDropInfo.gainExp = addExp;

        ArrayList arrInfos = (ArrayList)result["rewardAllInfos"];
        if (arrInfos != null)
        {
            for (int i = 0; i < arrInfos.Count; i++)
            {
                Hashtable hInfos = (Hashtable)arrInfos[i];
                UIInstantDropInfo.InstantDropInfoItem dropItem = new UIInstantDropInfo.InstantDropInfoItem();

                ArrayList charInfos = (ArrayList)hInfos["rewardCharacterInfos"];

                // Each character string is "a,b,qty". The first two fields create one CharInfo,
                // which is added to the summary qty times and recorded qty times by field b.
                foreach (string charInfo in charInfos)
                {
                    string[] splitedCharInfo = charInfo.Split(',');

                    CharInfo newCharInfo = Root.Instance.UserInfo.AddNewCharInfo(
                        uint.Parse(splitedCharInfo[0]), uint.Parse(splitedCharInfo[1]));

                    int eachQty = int.Parse(splitedCharInfo[2]);
                    for (int k = 0; k < eachQty; k++)
                    {
                        dropItem.listCharInfos.Add(newCharInfo);
                        playRecordInfo.AddCharacter(uint.Parse(splitedCharInfo[1]));
                    }
                }

                ArrayList itemInfos = (ArrayList)hInfos["rewardItemInfos"];

                foreach (string itemInfo in itemInfos)
                {
                    // Each item string is "itemId,dataId,qty". A zero itemId is skipped, and the
                    // reward type comes from dataId.
                    string[] splitedItemInfo = itemInfo.Split(',');

                    uint itemId = uint.Parse(splitedItemInfo[0]);

                    if (itemId <= 0)
                        continue;

                    uint dataId = uint.Parse(splitedItemInfo[1]);
                    EBattleRewardType type = GameHelper.GetBattleRewardTypeByID(dataId);
                    int qty = int.Parse(splitedItemInfo[2]);

                    if (type == EBattleRewardType.Equipment)
                    {
                        // Equipment is summarised only when the user-side add returns an item. The
                        // summary looks up an entry whose id equals dataId and adds qty to its
                        // bundleCount; otherwise it appends a new entry. The play record counts
                        // the equipment once, without qty.
                        EquipItem eiFromServer = Root.Instance.UserInfo.AddNewEquipItem(itemId, dataId, qty);

                        if (eiFromServer != null)
                        {
                            EquipItem eiDrop = dropItem.listEquipItems.Find(x => x.id == dataId);

                            if (eiDrop == null)
                            {
                                dropItem.listEquipItems.Add(new EquipItem(itemId, dataId, qty));
                            }
                            else
                            {
                                eiDrop.bundleCount += qty;
                            }

                            playRecordInfo.AddItem(dataId);
                        }
                    }
                    else if (type == EBattleRewardType.Material)
                    {
                        // Materials are always added and summarised the same way. The play record
                        // gets the quantity as well.
                        Root.Instance.UserInfo.AddNewMaterialItem(itemId, dataId, qty);

                        MaterialItem miDrop = dropItem.listMaterialItems.Find(x => x.id == dataId);
                        if (miDrop == null)
                        {
                            dropItem.listMaterialItems.Add(new MaterialItem(itemId, dataId, qty));
                        }
                        else
                        {
                            miDrop.bundleCount += qty;
                        }

                        playRecordInfo.AddItem(dataId, qty);
                    }
                }

                dropItem.gold = (int)(long)hInfos["rewardGold"];
                uiDropInfo.listInstantDropInfoItem.Add(dropItem);

                // Per-run gold goes into the summary entry and is also summed into the play
                // record.
                playRecordInfo.GainGold += (int)(long)hInfos["rewardGold"];
            }
        }

        // Extra rewards use the same string formats and rules, but are gathered into one entry in
        // the extra list.
        Hashtable hExtra = (Hashtable)result["rewardExtraInfos"];
        if (hExtra != null)
        {
            UIInstantDropInfo.InstantDropInfoItem dropItem = new UIInstantDropInfo.InstantDropInfoItem();
            ArrayList charInfos = (ArrayList)hExtra["rewardCharacterInfos"];

            foreach (string charInfo in charInfos)
            {
                string[] splitedCharInfo = charInfo.Split(',');

                CharInfo newCharInfo = Root.Instance.UserInfo.AddNewCharInfo(
                    uint.Parse(splitedCharInfo[0]), uint.Parse(splitedCharInfo[1]));

                int eachQty = int.Parse(splitedCharInfo[2]);
                for (int k = 0; k < eachQty; k++)
                {
                    dropItem.listCharInfos.Add(newCharInfo);
                    playRecordInfo.AddCharacter(uint.Parse(splitedCharInfo[1]));
                }
            }

            ArrayList itemInfos = (ArrayList)hExtra["rewardItemInfos"];

            foreach (string itemInfo in itemInfos)
            {
                string[] splitedItemInfo = itemInfo.Split(',');

                uint itemId = uint.Parse(splitedItemInfo[0]);

                if (itemId <= 0)
                    continue;

                uint dataId = uint.Parse(splitedItemInfo[1]);
                EBattleRewardType type = GameHelper.GetBattleRewardTypeByID(dataId);
                int qty = int.Parse(splitedItemInfo[2]);

                if (type == EBattleRewardType.Equipment)
                {
                    EquipItem eiFromServer = Root.Instance.UserInfo.AddNewEquipItem(itemId, dataId, qty);

                    if (eiFromServer != null)
                    {
                        EquipItem eiDrop = dropItem.listEquipItems.Find(x => x.id == dataId);

                        if (eiDrop == null)
                        {
                            dropItem.listEquipItems.Add(new EquipItem(itemId, dataId, qty));
                        }
                        else
                        {
                            eiDrop.bundleCount += qty;
                        }

                        playRecordInfo.AddItem(dataId);
                    }
                }
                else if (type == EBattleRewardType.Material)
                {
                    Root.Instance.UserInfo.AddNewMaterialItem(itemId, dataId, qty);

                    MaterialItem miDrop = dropItem.listMaterialItems.Find(x => x.id == dataId);
                    if (miDrop == null)
                    {
                        dropItem.listMaterialItems.Add(new MaterialItem(itemId, dataId, qty));
                    }
                    else
                    {
                        miDrop.bundleCount += qty;
                    }

                    playRecordInfo.AddItem(dataId, qty);
                }
            }

            dropItem.gold = (int)(long)hExtra["rewardGold"];
            uiDropInfo.listExtraInstantDropInfoItem.Add(dropItem);

            playRecordInfo.GainGold += (int)(long)hExtra["rewardGold"];
        }

        // The label reflects the locally decremented ticket count.
        labelDungeonTicketCount.text = Root.Instance.UserInfo.GetDungeonTicketCount().ToString();

        uiDropInfo.gameObject.SetActive(true);

        // DONT_REQUIRE_LISTENER lets these broadcasts go out even when no window is listening.
        Messenger.Broadcast("RefreshInfo", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("OnBuildInventoryAll", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("RefreshMaterialCraft", MessengerMode.DONT_REQUIRE_LISTENER);
        UIMaterialCraft.callbackFinishCraft();

        // The character and item collection checks are joined with ';' before being sent as one
        // completion string.
        string completion = CompletionHelper.checkCompletion(ECompletionType.CollectCharacter, playRecordInfo.GetCharacterIDString());
        string collectItem = CompletionHelper.checkCompletion(ECompletionType.CollectItem, "0", playRecordInfo.CollectItemCount);
        if (collectItem != String.Empty)
        {
            if (completion != String.Empty)
                completion += ";";

            completion += collectItem;
        }
        CompletionHelper.Send(completion);
    }
    #endregion
    #endregion
}
