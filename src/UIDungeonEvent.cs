/*
 * Drives an event-dungeon window that switches between a lobby list of current events and a detail
 * page for one event, using a small state machine whose Branch state waits for Start and then
 * opens the lobby. SetView activates a named child view and runs that view's refresh delegate
 * chain, which sets the title, picks a per-frame update routine and rebuilds draggable lists from
 * HotTimeDungeon and game data. Button handlers change the selected event key or dungeon ID and
 * then redraw through SetView or Validate. data_View carries, per view, a boxed bool that tells
 * the list builders whether to reset scroll position. Entering a dungeon, buying extra entries and
 * VIP prompts go through message boxes, the ally-selection window and a network call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIDungeonEvent : FSM<UIDungeonEvent.State>
{
    /// <summary>
    /// Branch is the starting state that opens the lobby; while in Enter, the enter button is
    /// ignored and Back returns to Idle instead of leaving the detail view; Max is a count
    /// sentinel.
    /// </summary>
    public enum State
    {
        Branch = 0,

        Idle,
        Enter,

        Max
    }

    /// <summary>
    /// Signature of the per-view refresh chain: the view's root object and that view's entry from
    /// data_View.
    /// </summary>
    private delegate void _Refresh(GameObject go, object data);

    /// <summary>
    /// Signature of the per-frame view updater; force bypasses its time throttle.
    /// </summary>
    private delegate void _Update(bool force);

    /// <summary>
    /// Chosen by Earlier_Refresh_View for the current view and called every frame with force false;
    /// null means nothing updates between refreshes.
    /// </summary>
    private _Update update_View = null;

    [HideInInspector]
    public XSUIState uiViewState = null;
    /// <summary>
    /// realtimeSinceStartup of the last throttled update, shared by both update routines.
    /// </summary>
    private float viewUpdateTime = 0;

    /// <summary>
    /// The four list panels are looked up under their view on first refresh and cached afterwards.
    /// </summary>
    private XSUIDraggablePanelInventory inventory_Events;
    private XSUIDraggablePanelInventory inventory_Reward;
    private XSUIDraggablePanelInventory inventory_Dungeon;
    private XSUIDraggablePanelInventory inventory_Monster;

    /// <summary>
    /// Set by Start; the Branch state routine waits on it so the first SetView runs only after
    /// Start has registered this window.
    /// </summary>
    private bool mStart = false;

    /// <summary>
    /// Starts at Max, meaning no view shown yet; Validate does nothing until a view is set.
    /// </summary>
    private HotTimeDef.DungeonDef.View currentView = HotTimeDef.DungeonDef.View.Max;
    /// <summary>
    /// One multicast refresh chain per view, filled in Awake and indexed by the view's int value,
    /// so callers must pass a view below Max.
    /// </summary>
    private _Refresh[] refresh_View = new _Refresh[(int)HotTimeDef.DungeonDef.View.Max];

    /// <summary>
    /// Per-view boxed bool: true makes the list builders call ResetPosition_V2 after building,
    /// false keeps the current scroll.
    /// </summary>
    private object[] data_View = new object[(int)HotTimeDef.DungeonDef.View.Max];

    private System.DateTime[] receiveTime_view = new System.DateTime[(int)HotTimeDef.DungeonDef.View.Max];

    // current selected event
    private uint eventKey = 0;
    public uint CurrentEventKey
    {
        get
        {
            return eventKey;
        }
    }

    /// <summary>
    /// Looked up from HotTimeDungeon on each read, so it can be null once the event is no longer
    /// listed.
    /// </summary>
    public GameDungeonInfo CurrentGameDungeonInfo
    {
        get
        {
            return HotTimeDungeon.GetEvent(CurrentEventKey);
        }
    }

    /// <summary>
    /// Dungeon shown in the detail view; defaults to the event's first dungeon and changes when a
    /// dungeon row is clicked.
    /// </summary>
    private uint dungeonID = 0;
    public uint CurrentDungeonID
    {
        get
        {
            return dungeonID;
        }
    }

    // callback
    private static XSUIDraggablePanelInventory.callbackRefresh afp = null;

    /// <summary>
    /// Reused buffer that HotTimeDungeon.GetCurrentEvents fills on every lobby refresh; it is also
    /// the data handed to the lobby list.
    /// </summary>
    private List<GameDungeonInfo> events = new List<GameDungeonInfo>();

    /// <summary>
    /// Every view's chain begins with Earlier_Refresh_View; Lobby and Detail then append their own
    /// refresh, and a multicast delegate runs handlers in the order added, so the title and update
    /// routine are set before the lists are built.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        for (int index = 0; index < (int)HotTimeDef.DungeonDef.View.Max; ++index)
        {
            refresh_View[index] = new _Refresh(Earlier_Refresh_View);
        }
        refresh_View[(int)HotTimeDef.DungeonDef.View.Lobby] += new _Refresh(Refresh_View_Lobby);
        refresh_View[(int)HotTimeDef.DungeonDef.View.Detail] += new _Refresh(Refresh_View_Detail);
    }

    private void Start()
    {
        // Registers this instance in a static slot so callback code elsewhere can reach the open
        // window.
        HotTimeDef.DungeonDef.CallBackBase.ui = this;
        mStart = true;
    }

    private void Update()
    {
        if (update_View != null)
        {
            update_View(false);
        }
    }

    private void OnEnable()
    {
        // Enabling or disabling the window starts or ends the state machine, so each opening goes
        // through Branch again and lands on the lobby.
        StartFSM();
    }

    private void OnDisable()
    {
        EndFSM();
    }

    /// <summary>
    /// Lobby closes the window (disabling it ends the state machine); in detail, Enter is dropped
    /// back to Idle first, and only from another state does Back return to the lobby with a scroll
    /// reset.
    /// </summary>
    private void OnClickBack(GameObject go)
    {
        if (currentView == HotTimeDef.DungeonDef.View.Lobby)
        {
            gameObject.SetActive(false);
        }
        else if (currentView == HotTimeDef.DungeonDef.View.Detail)
        {
            if (CurrentState == State.Enter)
            {
                ChangeState(State.Idle, false);
            }
            else
            {
                data_View[(int)HotTimeDef.DungeonDef.View.Lobby] = true;
                SetView(HotTimeDef.DungeonDef.View.Lobby, false);
            }
        }
    }

    IEnumerator OnState_Branch()
    {
        while (!mStart)
        {
            yield return null;
        }

        // Forced so the lobby refreshes even though no view was shown before.
        data_View[(int)HotTimeDef.DungeonDef.View.Lobby] = true;
        SetView(HotTimeDef.DungeonDef.View.Lobby, true);

        // Once the lobby is up the machine parks in Idle; the loop below keeps this routine alive
        // until the state changes.
        ChangeState(State.Idle, false);

        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_Idle()
    {
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_Enter()
    {
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing when the view is already shown unless forced; a forced Max is turned into
    /// Lobby. The new view is stored before the chain runs, because Earlier_Refresh_View reads
    /// currentView to choose the title and updater.
    /// </summary>
    private void SetView(HotTimeDef.DungeonDef.View view, bool force = false)
    {
        if (currentView != view || force)
        {
            HotTimeDef.DungeonDef.View oldView = currentView;

            if (force && view == HotTimeDef.DungeonDef.View.Max)
            {
                view = HotTimeDef.DungeonDef.View.Lobby;
            }

            currentView = view;
            // Activates the child whose name matches the enum name and returns it as the root
            // passed to the refresh chain.
            var go = uiViewState.SetActive(view.ToString());

            if (TimeHelper.GetDiffTimeFromCurrentTime(receiveTime_view[(int)view]).TotalSeconds > 1 || force)
            {
                refresh_View[(int)view](go, data_View[(int)view]);
            }
            else
            {
                refresh_View[(int)view](go, data_View[(int)view]);
            }
        }
    }

    /// <summary>
    /// Re-runs the refresh chain of the view already shown, with its stored scroll flag, without
    /// switching views.
    /// </summary>
    public void Validate()
    {
        if ((int)currentView > -1 && (int)currentView < (int)HotTimeDef.DungeonDef.View.Max)
        {
            refresh_View[(int)currentView](uiViewState.GetActive(), data_View[(int)currentView]);
        }
    }

    // Button Action ///////////////////////////////////////////////////////////
    //event lobby
    private void OnClickEventItem(GameObject go)
    {
        // Lobby items are named with their event key, so the name parse gives the key; a failed
        // parse writes 0 into eventKey and nothing else happens.
        if (uint.TryParse(go.name, out eventKey) == true)
        {
            GameDungeonInfo info = HotTimeDungeon.GetEvent(eventKey);
            if (info != null
                && info.isValid == true)
            {
                // Opening the detail view selects the event's first dungeon and asks for the lists
                // to scroll back to the top.
                if (info.dungeons.Count > 0)
                {
                    // dungeonid
                    dungeonID = info.dungeons[0].GetID();

                    data_View[(int)HotTimeDef.DungeonDef.View.Detail] = true;
                    SetView(HotTimeDef.DungeonDef.View.Detail);
                }
                else
                {
                    // Redraws the lobby so a stale or empty event entry is updated before the
                    // error box appears.
                    Validate();

                    MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_NOTEXIST_EVENT", "CONFIRM");
                }
            }
            else
            {
                Validate();

                MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_NOTEXIST_EVENT", "CONFIRM");
            }
        }
    }

    // event detail
    private void OnClickDungeonItem(GameObject go)
    {
        uint id;
        // Dungeon rows are named with their dungeon ID in Refresh_View_Detail.
        if (uint.TryParse(go.name, out id))
        {
            dungeonID = id;

            // False keeps the detail lists where they are; the redraw moves the checkbox and
            // reloads rewards and monsters for the new dungeon.
            data_View[(int)HotTimeDef.DungeonDef.View.Detail] = false;
            Validate();
        }
    }

    private void OnClickUnit(GameObject go)
    {
        UIWindowManager.Instance.OnShowUIWindow("Unit", true);
    }

    /// <summary>
    /// Checks run in a fixed order, each returning or showing a box on failure: not already
    /// entering, event valid, entries left, stamina, character slots, item slots; only then is the
    /// ally-selection window prepared for the dungeon.
    /// </summary>
    private void OnClickEnter(GameObject go)
    {
        if(CurrentState == State.Enter)
        {
            return;
        }

        // Uses the event picked in the lobby and the dungeon ID picked in detail; if the dungeon
        // data or the SelectAlly window is missing, nothing happens and no message is shown.
        GameDungeonInfo info = HotTimeDungeon.GetEvent(eventKey);
        if (info != null
            && info.isValid == true)
        {
            if (info.remainCount > 0)
            {
                DataDungeon data = DataDungeon.GetByID(dungeonID);
                if (data != null)
                {
                    // stamina 
                    if (Root.Instance.UserInfo.Stamina - data.GetCOST_STAMINA() < 0)
                    {
                        // For example, stamina 5 against a cost of 8 gives -3, so the two-button
                        // box offers the shop through the recharge callback instead of starting.
                        MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", "ERROR_GAME_NOTENOUGH_STAMINA", "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge);
                        return;
                    }

                    if (!Root.Instance.UserInfo.isEnoughCharacterInventory())
                    {
                        MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CHARACTER_SLOT_IS_FULL", "CONFIRM");
                        return;
                    }
                    if (!Root.Instance.UserInfo.isEnoughItemInventory())
                    {
                        MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM");
                        return;
                    }
                    // Open Select UI
                    UISelectAlly selectAlly = UIWindowManager.Instance.GetUIWindowComponent<UISelectAlly>("SelectAlly");
                    if (selectAlly != null)
                    {
                        // The dungeon is set before either showing the window or quick-starting,
                        // since both paths use it.
                        selectAlly.Set(dungeonID);
                        // 소환수 유무 및 코인 보유 유무 확인
                        if (Root.Instance.UserInfo.GetMyAllyKeys().Count + ExosAlly.ExosAllies.Count > 0 ||
                            AutomaticDef.Service.isAvailable)
                        {
                            selectAlly.gameObject.SetActive(true);
                        }
                        else // 없으면 바로 시작
                        {
                            selectAlly.OnQuickStart();
                        }
                    }
                }
            }
            else
            {
                // With no entries left, event type 2 gets its own cleared message; every other
                // type gets the daily entry-count error.
                if (info.battleAreaData.GetEVENT_TYPE() == 2)
                {
                    MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "UI_LABEL_DUNGEON_EVENT_Special_CLEAR_DESC", "CONFIRM");
                }
                else
                {
                    MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_TODAY_ENTERCOUNT", "CONFIRM");
                }
            }
        }
        else
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_NOTEXIST_EVENT", "CONFIRM");
        }
    }

    /// <summary>
    /// Button index 1 is the confirm button; it shows the benefit of the next VIP level that raises
    /// the event-dungeon reset allowance.
    /// </summary>
    private void OnMessageBoxCallback_ShowVip(int buttonIndex, string data)
    {
        if (buttonIndex == 1) // yes
        {
            DataBalance limiteData = DataBalance.GetByEnumID("USER_VIP_EVENT_DUNGEON_LIMITED_COUNT");

            GameHelper.ShowVipBenefit(GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, limiteData));
        }
    }

    /// <summary>
    /// The server reply carries the new retry table and the cash total as a long, which is narrowed
    /// to int; Validate then redraws the lobby so counts and the reset button update, and the top
    /// menu is told to refresh.
    /// </summary>
    private void OnNetworkCallback_ResetEnterCount(Hashtable result)
    {
        Root.Instance.UserInfo.DungeonRetry = (Hashtable)result["dungeonRetry"];
        Root.Instance.UserInfo.SetCash((int)((long)result["cash"]));
        Validate();

        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// data is the "cost;id" string built in OnClickReset. For example, "300;42" with 250 cash
    /// opens the not-enough-cash box with a shop button; with 300 or more cash, 42 is sent to
    /// resetEnterCount.
    /// </summary>
    private void OnMessageBoxCallback_RefreshEnterCount(int buttonIndex, string data)
    {
        if (buttonIndex == 1)
        {
            // Empty fields are dropped, so a missing cost leaves dataParam empty and the handler
            // does nothing.
            string[] dataParam = data.Split(new string[] { ";" }, System.StringSplitOptions.RemoveEmptyEntries);

            int cost = int.MaxValue;
            if (dataParam.Length > 0 && int.TryParse(dataParam[0], out cost))
            {
                if (cost > Root.Instance.UserInfo.Cash)
                {
                    MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM", "UI_LABEL_SHOP", GameHelper.OnMessageBoxCallback_Recharge, 2.ToString());
                }
                else
                {
                    uint battleAreaID = 0;
                    if (dataParam.Length > 1 && uint.TryParse(dataParam[1], out battleAreaID))
                    {
                        // The second field is sent as an int; the lobby refreshes only when the
                        // network reply arrives.
                        NetworkManager.Instance.Call(OnNetworkCallback_ResetEnterCount, "DungeonService.resetEnterCount", new object[] { (int)battleAreaID });
                    }
                }
            }
        }
    }

    // reset count
    private void OnClickReset(GameObject go)
    {
        uint eventKey;
        if (uint.TryParse(go.transform.parent.parent.name, out eventKey))
        {
            GameDungeonInfo info = HotTimeDungeon.GetEvent(eventKey);
            if (info != null)
            {
                DataBalance limitedData = DataBalance.GetByEnumID("USER_VIP_EVENT_DUNGEON_LIMITED_COUNT");
                if (limitedData != null)
                {
                    // Resets already used for this battle area today, compared against what the
                    // player's VIP level allows.
                    int resetCount = Root.Instance.UserInfo.GetDungeonEnterResetCount((int)info.battleAreaID);

                    // For example, an allowance of 3 at the current VIP level and 1 reset used
                    // lets the player buy another; an allowance of 1 with 1 used falls to the VIP
                    // prompt.
                    if (limitedData.GetLEVEL(Root.Instance.UserInfo.VipLevel) > resetCount)
                    {
                        // Price is read from the server property table, not from local data.
                        int cost = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "resetEnterCountByEventDungeon");

                        string msg = string.Format(Localization.instance.Get("MSG_QUESTION_REFRESH_DAILYDUNGEON"), cost, resetCount);
                        // The localized question is shown below the battle area's name in
                        // brackets.
                        msg = string.Format("[{0}]\n\n{1}", info.battleAreaData.GetNAME(), msg);

                        List<DataDungeon> dungeons = new List<DataDungeon>();
                        // The prompt needs a dungeon ID to send, so it is shown only when the
                        // battle area has at least one dungeon; otherwise the click does nothing.
                        GameHelper.GetDungeonByBattleAreaID(info.battleAreaID, ref dungeons);

                        if (dungeons.Count > 0)
                        {
                            MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", msg, "NO", "YES", OnMessageBoxCallback_RefreshEnterCount, string.Format("{0};{1}", cost, dungeons[0].GetID()));
                        }
                    }
                    else
                    {
                        // A negative next level means no VIP level grants more resets, so only the
                        // out-of-resets message remains.
                        int nextLv = GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, limitedData);
                        if (nextLv >= 0)
                        {
                            MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", string.Format(Localization.instance.Get("ERROR_GAME_NOTENOUGH_VIPLEVEL"), nextLv.ToString()), "NO", "SHOW_VIP", OnMessageBoxCallback_ShowVip);
                        }
                        else
                        {
                            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_TREASURE_NOTENOUGH_RESETCOUNT", "CONFIRM");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// First handler in every view's chain: sets the window title from currentView (the event's
    /// area name in detail, or the generic title if the event is gone), installs that view's
    /// updater and forces one update. For Lobby this already builds the list once with the scroll
    /// flag false before Refresh_View_Lobby runs with the flag passed to the chain.
    /// </summary>
    private void Earlier_Refresh_View(GameObject go, object data)
    {
        // The title label is looked up under the window root, not under the view's root object.
        UILabel label = GetControlComponent<UILabel>("labelTitle", gameObject);
        if (label != null)
        {
            if (currentView == HotTimeDef.DungeonDef.View.Lobby)
            {
                label.text = Localization.instance.Get("UI_LABEL_EVENTDUNGEON");
            }
            else if (currentView == HotTimeDef.DungeonDef.View.Detail)
            {
                GameDungeonInfo info = HotTimeDungeon.GetEvent(eventKey);
                label.text = info == null ? Localization.instance.Get("UI_LABEL_EVENTDUNGEON") : info.battleAreaData.GetNAME();
            }
        }

        if (currentView == HotTimeDef.DungeonDef.View.Lobby)
        {
            update_View = Update_View_Lobby;
        }
        else if (currentView == HotTimeDef.DungeonDef.View.Detail)
        {
            update_View = Update_View_Detail;
        }
        else
        {
            update_View = null;
        }

        if (update_View != null)
        {
            update_View(true);
        }
    }

    private void Refresh_View_Lobby(GameObject go, object data)
    {
        if (inventory_Events == null)
        {
            inventory_Events = GetControlComponent<XSUIDraggablePanelInventory>("List", go);
        }

        if (inventory_Events != null)
        {
            // Refills the shared events list; its count sizes the list and the same list is passed
            // as the line data.
            HotTimeDungeon.GetCurrentEvents(ref events);
            inventory_Events.BuildInventory(events.Count
                , (line) =>
                {
                    List<GameDungeonInfo> datas = (List<GameDungeonInfo>)line.data;

                    for (int index = 0; index < line.go.Length; ++index)
                    {
                        int listIndex = line.idx * line.go.Length + index;
                        if (listIndex < datas.Count)
                        {
                            line.go[index].SetActive(true);

                            GameDungeonInfo info = datas[listIndex];

                            // Naming the cell with the event key is what OnClickEventItem parses.
                            line.go[index].name = info.eventKey.ToString();

                            UILabel label = GetControlComponent<UILabel>("labelTitle", line.go[index]);
                            if (label != null)
                            {
                                label.text = info.title;
                            }

                            label = GetControlComponent<UILabel>("labelRemainCount", line.go[index]);
                            if (label != null)
                            {
                                label.text = info.remainCountString;
                            }

                            DataBalance limitedData = DataBalance.GetByEnumID("USER_VIP_EVENT_DUNGEON_LIMITED_COUNT");

                            if (limitedData != null)
                            {
                                // Despite its name, this is the number of resets the VIP balance
                                // row allows at the player's VIP level; subtracting resets already
                                // used gives the remainder, e.g. 3 allowed and 1 used shows 2.
                                int vipLevel = limitedData.GetLEVEL(Root.Instance.UserInfo.VipLevel);
                                int remainResetCount = vipLevel - Root.Instance.UserInfo.GetDungeonEnterResetCount((int)info.battleAreaID);

                                label = GetControlComponent<UILabel>("labelDesc", line.go[index]);

                                if (label != null)
                                {
                                    // The reset text appears only for event type 4 and only when
                                    // the player's VIP level allows at least one reset.
                                    if (info.battleAreaData.GetEVENT_TYPE() == 4 && vipLevel > 0)
                                    {
                                        label.text = remainResetCount <= 0 ? Localization.instance.Get("MSG_ERROR_TREASURE_NOTENOUGH_RESETCOUNT") : string.Format(Localization.instance.Get("UI_LABEL_TREASUREISLAND_INITCOUNT"), remainResetCount);
                                    }
                                    else
                                    {
                                        label.text = string.Empty;
                                    }
                                }
                            }
                            else
                            {
                                label.text = string.Empty;
                            }

                            // reset button
                            GameObject closeGO = GetControlGameObject("btnReset", line.go[index]);
                            if (closeGO != null)
                            {
                                // The reset button shows only for type 4 events with no entries
                                // left, the case OnClickReset handles.
                                closeGO.SetActive(info.battleAreaData.GetEVENT_TYPE() == 4
                                    && info.remainCount <= 0);
                            }

                            GameObject timeGO = GetControlGameObject("RemainTime", line.go[index]);
                            if (timeGO != null)
                            {
                                UISlider slider = GetControlComponent<UISlider>("slider", timeGO);
                                if (slider != null)
                                {
                                    // Refreshed on every throttled lobby update, which keeps the
                                    // time bar and text moving while the lobby is open.
                                    slider.sliderValue = info.remainTimeRatio;
                                }

                                label = GetControlComponent<UILabel>("labelValue", timeGO);
                                if (label != null)
                                {
                                    label.text = info.remainTimeString;
                                }
                            }
                        }
                        else
                        {
                            line.go[index].SetActive(false);
                        }
                    }
                }
                , gameObject
                , () =>
                {
                    // Runs after the build; resets scroll only when the view's flag is true, so
                    // periodic updates leave the list where it is.
                    if (data != null && (bool)data)
                    {
                        inventory_Events.ResetPosition_V2();
                    }
                }
                , events);
        }
    }

    /// <summary>
    /// Builds three lists for the selected dungeon, rewards, monsters and the event's dungeon list;
    /// if the event has become invalid it shows an error and forces the lobby instead.
    /// </summary>
    private void Refresh_View_Detail(GameObject go, object data)
    {
        // reward items
        GameObject rewardGO = GetControlGameObject("Reward", go);
        if (rewardGO != null)
        {
            if (inventory_Reward == null)
            {
                inventory_Reward = GetControlComponent<XSUIDraggablePanelInventory>("List", rewardGO);
            }
            if (inventory_Reward != null)
            {
                // Drop item IDs for the selected dungeon; each ID is classified by GameHelper to
                // choose which child of the cell's Type state is shown.
                List<uint> items = GameDropHelper.GetDropItemByDungeonID(dungeonID);

                inventory_Reward.BuildInventory(items.Count,
                    (line) =>
                    {
                        List<uint> datas = (List<uint>)line.data;

                        for (int index = 0; index < line.go.Length; ++index)
                        {
                            int listIndex = line.idx * line.go.Length + index;
                            if (listIndex < datas.Count)
                            {
                                line.go[index].SetActive(true);
                                line.go[index].name = datas[listIndex].ToString();

                                XSUIState state = GetControlComponent<XSUIState>("Type", line.go[index]);

                                // Characters and items get frame components; any other type is
                                // treated as gold, and the value shown is the ID itself.
                                EBattleRewardType type = GameHelper.GetBattleRewardTypeByID(datas[listIndex]);
                                if (type == EBattleRewardType.Character)
                                {
                                    GameObject characterGO = state.SetActive("Character");
                                    UICharacterFrameLow uiCharacterFrameLow = characterGO.GetComponent<UICharacterFrameLow>();
                                    if (uiCharacterFrameLow != null)
                                    {
                                        uiCharacterFrameLow.Setup(datas[listIndex], 1, 0, 0, null, true);
                                    }
                                }
                                else if (type == EBattleRewardType.Equipment
                                    || type == EBattleRewardType.Material)
                                {
                                    GameObject itemGO = state.SetActive("Item");
                                    UIItemFrame uiItemFrame = itemGO.GetComponent<UIItemFrame>();
                                    if (uiItemFrame != null)
                                    {
                                        uiItemFrame.Setup(datas[listIndex], 0, UIItemFrame.EStateCurrent.Normal, true);
                                    }
                                }
                                else // gold
                                {
                                    GameObject goldGO = state.SetActive("Gold");
                                    UILabel label = GetControlComponent<UILabel>("GoldValue", goldGO);
                                    if (label != null)
                                    {
                                        label.text = datas[listIndex].ToString();
                                    }
                                }
                            }
                            else
                            {
                                line.go[index].SetActive(false);
                            }
                        }
                    }
                    , gameObject
                    , () =>
                    {
                        if (data != null && (bool)data)
                        {
                            inventory_Reward.ResetPosition_V2();
                        }
                    }
                    , items);
            }
        }

        // Monster
        GameObject monsterGO = GetControlGameObject("Monster", go);
        if (monsterGO != null)
        {
            if (inventory_Monster == null)
            {
                inventory_Monster = GetControlComponent<XSUIDraggablePanelInventory>("List", monsterGO);
            }
            if (inventory_Monster != null)
            {
                // The map is turned into a list of key-value pairs when passed as line data,
                // because the line callback casts to that list type.
                Dictionary<uint, DataActor> monsters = GameHelper.GetWaveBattleMonstersByDungeonID(dungeonID);

                inventory_Monster.BuildInventory(monsters.Count
                    , (line) =>
                    {
                        List<KeyValuePair<uint, DataActor>> datas = (List<KeyValuePair<uint, DataActor>>)line.data;
                        for (int index = 0; index < line.go.Length; ++index)
                        {
                            int listIndex = line.idx * line.go.Length + index;
                            if (listIndex < datas.Count)
                            {
                                DataActor d = datas[listIndex].Value;

                                line.go[index].SetActive(true);

                                line.go[index].name = d.GetID().ToString();

                                UICharacterFrameLow uiCharacterFrame = line.go[index].GetComponent<UICharacterFrameLow>();
                                if (uiCharacterFrame != null)
                                {
                                    uiCharacterFrame.isBookUI = true;
                                    // Monsters are shown at their maximum level in book mode.
                                    uiCharacterFrame.Setup(d.GetID(), d.GetMAX_LEVEL(), 0, 0, null, true);
                                }
                            }
                            else
                            {
                                line.go[index].SetActive(false);
                            }
                        }
                    }
                    , gameObject
                    , () =>
                    {
                        if (data != null && (bool)data)
                        {
                            inventory_Monster.ResetPosition_V2();
                        }
                    }
                    , monsters.ToList());
            }
        }

        // Dungeon List
        GameObject dungeonGO = GetControlGameObject("Dungeon", go);
        if (dungeonGO != null)
        {
            if (inventory_Dungeon == null)
            {
                inventory_Dungeon = GetControlComponent<XSUIDraggablePanelInventory>("List", dungeonGO);
            }
            if (inventory_Dungeon != null)
            {
                // The event is looked up again here because it may have expired since the detail
                // view was opened.
                GameDungeonInfo info = HotTimeDungeon.GetEvent(eventKey);

                if (info != null && info.isValid == true)
                {
                    inventory_Dungeon.BuildInventory(info.dungeons.Count
                        , (line) =>
                        {
                            List<DataDungeon> datas = (List<DataDungeon>)line.data;

                            for (int index = 0; index < line.go.Length; ++index)
                            {
                                int listIndex = line.idx * line.go.Length + index;
                                if (listIndex < datas.Count)
                                {
                                    line.go[index].SetActive(true);

                                    DataDungeon d = datas[listIndex];

                                    line.go[index].name = d.GetID().ToString();

                                    UILabel label = GetControlComponent<UILabel>("labelTitle", line.go[index]);
                                    if (label != null)
                                    {
                                        label.text = d.GetNAME();
                                    }
                                    label = GetControlComponent<UILabel>("labelStaminaValue", line.go[index]);
                                    if (label != null)
                                    {
                                        label.text = d.GetCOST_STAMINA().ToString();
                                    }
                                    label = GetControlComponent<UILabel>("labelDesc", line.go[index]);
                                    if (label != null)
                                    {
                                        label.text = d.GetDESC();
                                    }

                                    UICheckbox checkbox = line.go[index].GetComponent<UICheckbox>();
                                    if (checkbox != null)
                                    {
                                        // Unchecking is only allowed while optionCanBeNone is
                                        // true, so it is set briefly to let unselected rows be
                                        // cleared and the selected row checked, then restored.
                                        bool state = checkbox.optionCanBeNone;
                                        checkbox.optionCanBeNone = true;
                                        checkbox.isChecked = (d.GetID() == dungeonID);
                                        checkbox.optionCanBeNone = state;
                                    }
                                }
                                else
                                {
                                    line.go[index].SetActive(false);
                                }
                            }
                        }
                        , gameObject
                        , () =>
                        {
                            if (data != null && (bool)data)
                            {
                                inventory_Dungeon.ResetPosition_V2();
                            }
                        }
                        , info.dungeons);
                }
                else
                {
                    // An expired event sends the player back to the lobby, forced and with the
                    // scroll reset.
                    MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_NOTEXIST_EVENT", "CONFIRM");

                    data_View[(int)HotTimeDef.DungeonDef.View.Lobby] = true;
                    SetView(HotTimeDef.DungeonDef.View.Lobby, true);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the lobby at most about every 0.4 s of real time, or at once when forced, e.g. last
    /// update at 10.0 s skips a frame at 10.3 s and redraws at 10.5 s. The flag is set to false
    /// first so these redraws keep the scroll position.
    /// </summary>
    private void Update_View_Lobby(bool force)
    {
        if (Time.realtimeSinceStartup - viewUpdateTime > 0.4f || force)
        {
            data_View[(int)HotTimeDef.DungeonDef.View.Lobby] = false;

            Refresh_View_Lobby(uiViewState.GetActive(), data_View[(int)HotTimeDef.DungeonDef.View.Lobby]);

            viewUpdateTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Uses a 0.2 s interval and the same timestamp as the lobby, but only records the time; detail
    /// lists change only through the refresh chain.
    /// </summary>
    private void Update_View_Detail(bool force)
    {
        if (Time.realtimeSinceStartup - viewUpdateTime > 0.2f || force)
        {
            viewUpdateTime = Time.realtimeSinceStartup;
        }
    }
}
