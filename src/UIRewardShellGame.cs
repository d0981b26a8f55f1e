/*
 * Runs the post-battle reward chest game as a state machine. Each enable resets to READY, which
 * deals shuffled battle-result rewards onto the shell items and shows the "0.Ready" stage.
 * Handlers such as OnFinishedReady, OnFinishedSelect1, OnFinishedShuffle and OnFinishedSelect2
 * move the paired state/trigger panels through the stages from "1.Select1" to "5.Result2". After
 * the first pick, confirming or a paid retry sends a clearDungeon request, and its callback
 * applies the server's rewards, currency, experience and unlocks, then either opens the battle
 * result window or starts the shuffle for a second pick. While the automatic service runs, the
 * AutomaticReward and AutomaticClear coroutines pick a chest and confirm after one real-time
 * second each.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The FSM&lt;State&gt; base provides StartFSM, ChangeState, IsNotChangedState and
/// GetControlGameObject as used here. Each State value has an OnState_ coroutine in this class with
/// the same name.
/// </summary>
public class UIRewardShellGame : FSM<UIRewardShellGame.State>
{
    /// <summary>
    /// READY is entered on every enable. Idle parks the machine after a pick or a confirm until the
    /// next change. The Automatic states play the game without input.
    /// </summary>
    public enum State
    {
        READY,
        CLEARED,
        AutomaticReward,
        AutomaticClear,
        Idle
    }

    /// <summary>
    /// Entries 0..2 match the names ChestCollision1..3 in OnSelectChest1/2. READY walks this array
    /// against a three-element shuffle, so it holds at most three items.
    /// </summary>
    public UIShellItem[] shellItem;
    /// <summary>
    /// Usually switched to the same stage name as trigger. Buttons are looked up under state's
    /// active stage.
    /// </summary>
    public XSUIState state;
    /// <summary>
    /// Chest collision objects are looked up under trigger's active stage, as in
    /// OnState_AutomaticReward.
    /// </summary>
    public XSUIState trigger;
    /// <summary>
    /// Disabled after the first pick so no second chest can be clicked in that round.
    /// </summary>
    public BoxCollider[] collisionSelect1;
    /// <summary>
    /// Indexed by firstSelectedIndex in OnFinishedShuffle, so its order must match shellItem.
    /// </summary>
    public BoxCollider[] collisionSelect2;
    /// <summary>
    /// Their colliders are turned off as soon as the clearDungeon answer arrives.
    /// </summary>
    public GameObject[] btnConfirms;
    public GameObject btnFB;
    public GameObject characterFrameList;

    /// <summary>
    /// Set by OnSelectChest1 and read in OnFinishedShuffle to hide the chest already opened.
    /// </summary>
    protected int firstSelectedIndex;
    /// <summary>
    /// Set by OnSelectChest1. OnDisableItem and OnSelectChest2 skip this item so the first prize
    /// stays as shown.
    /// </summary>
    protected UIShellItem selectedShellItem;
    public UILabel labelRetryXes;
    /// <summary>
    /// Cached in Start. It stays null when GameDataManager has no instance, and then the reward
    /// setup in READY and in both selection handlers is skipped.
    /// </summary>
    protected BattleInfo battleInfo;

    public XSUIState portrait;
    public UILabel[] labelReward;

    void Start()
    {
        // The battle info is fetched before StartFSM, so it is already set by the time the state
        // coroutines read it.
        if (GameDataManager.Instance != null)
            battleInfo = GameDataManager.Instance.GetBattleInfo();

        StartFSM();
    }

    void OnEnable()
    {
        // Every time the object is shown, the game restarts from READY and the character frame
        // list is hidden.
        ChangeState(State.READY);

        characterFrameList.SetActive(false);
    }

    /// <summary>
    /// Returns the ID of the guerrilla special shop available for the user's level and last
    /// dungeon, or 0 when there is none. The value is sent with clearDungeon.
    /// </summary>
    protected uint GetGuerrillaShopID()
    {
        uint shopID = 0;

        var dataSpecialShop = GameHelper.GetAvailableSpecialShop(ESpecialShopType.Guerrilla, Root.Instance.UserInfo.Level, Root.Instance.UserInfo.LastDungeonID);
        if (dataSpecialShop != null)
            shopID = dataSpecialShop.GetID();

        return shopID;
    }

    /// <summary>
    /// For a normal dungeon it builds "index,rating": index 4 with resultRatingPoint 3 gives "4,3".
    /// Any other dungeon gives an empty string. As a side effect it raises the stored best rating,
    /// so callers that need the old rating must read it first.
    /// </summary>
    protected string GetRatingPointString()
    {
        string str = string.Empty;

        if (GameHelper.IsNormalDungeon(battleInfo.DataDungeon.GetID()))
        {
            var index = GameHelper.GetNormalDungeonIndex(battleInfo.DataDungeon.GetID());
            str = index.ToString() + "," + battleInfo.resultRatingPoint.ToString();

            // The rating is stored only on improvement. For example, best 2 and result 3 updates
            // both battleInfo and the user's per-dungeon rating, while result 2 leaves them as
            // they are.
            if (battleInfo.bestRatingPoint < battleInfo.resultRatingPoint)
            {
                // 갱신
                battleInfo.bestRatingPoint = battleInfo.resultRatingPoint;
                Root.Instance.UserInfo.SetDungeonRating(GameHelper.GetNormalDungeonIndex(battleInfo.DataDungeon.GetID()), battleInfo.bestRatingPoint);
            }
        }

        return str;
    }

    /// <summary>
    /// With game data present, it checks cash against the server's retry price and then shows
    /// either an error box or a confirmation whose answer goes to
    /// OnMessageBoxCallback_RetryShuffle. Without game data it jumps straight to the local shuffle
    /// stage.
    /// </summary>
    void OnClickRetry(GameObject go)
    {
        if (GameDataManager.Instance != null)
        {
            int retryCost = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>(new object[] { "prices", "retryRandomCard" });

            // For example, a price of 30 with 20 cash shows the not-enough-cash box and stops, so
            // no request is sent.
            if (Root.Instance.UserInfo.Cash < retryCost)
            {
                MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM", null);
                return;
            }

            // The retry price is formatted into the localized question. Buttons are passed as "NO"
            // then "YES", which makes YES index 1 in the callback.
            MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", string.Format(Localization.instance.Get("MSG_QUESTION_RETRY_SHUFFLE"), retryCost.ToString()), "NO", "YES", OnMessageBoxCallback_RetryShuffle);
            return;
        }

        state.SetActive("3.Shuffle");
        trigger.SetActive("3.Shuffle");
    }

    /// <summary>
    /// Only YES (index 1) sends the clear request, with the retry flag set to 1. Any other button
    /// does nothing.
    /// </summary>
    void OnMessageBoxCallback_RetryShuffle(int buttonIndex, string data)
    {
        // 예
        if (buttonIndex == 1)
        {
            OnSendPacketClearDungeon(true);
        }
    }

    /// <summary>
    /// Sends a non-retry clear and parks in Idle until the server answers. The callback then
    /// decides whether to hide this window or start the shuffle. Without game data it only hides
    /// the window.
    /// </summary>
    void OnClickConfirmSelect(GameObject go)
    {
        if (GameDataManager.Instance != null)
        {
            OnSendPacketClearDungeon(false);
            ChangeState(State.Idle);
            return;
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the shell game and opens the "BattleResult" window in its place.
    /// </summary>
    void OnClickConfirmResult(GameObject go)
    {
        gameObject.SetActive(false);

        UIWindowManager.Instance.OnShowUIWindow("BattleResult", true);
    }

    /// <summary>
    /// Opens the first selection stage on both panels. During the tutorial it signals the next
    /// tutorial step. In automatic mode it hands control to AutomaticReward.
    /// </summary>
    void OnFinishedReady(GameObject go)
    {
        state.SetActive("1.Select1");
        trigger.SetActive("1.Select1");

        if (!Root.Instance.UserInfo.isCompleteTutorial)
        {
            Messenger<float, string>.Broadcast("OnMoveNextStepDelay", 0.0f, "ReadyShellGame", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        if (AutomaticDef.Service.isWorking)
        {
            ChangeState(State.AutomaticReward);
        }
    }

    /// <summary>
    /// Waits one second of real time, which does not depend on Time.timeScale. It gives up early if
    /// the state has changed. It then clicks the chest chosen by the automatic option, where
    /// wave.reward 0 gives "ChestCollision1", found under trigger's active stage.
    /// </summary>
    IEnumerator OnState_AutomaticReward()
    {
        // Manual clicks are blocked before the delay so the user cannot race the automatic pick.
        foreach (BoxCollider col in collisionSelect1)
        {
            col.enabled = false;
        }

        float realTimeStartUp = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - realTimeStartUp < 1.0f)
        {
            if (IsNotChangedState == false)
                yield break;

            yield return null;
        }

        GameObject go = GetControlGameObject(string.Format("ChestCollision{0}", AutomaticDef.Option.instance.wave.reward + 1), trigger.GetActive());
        if (go != null)
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

        // This keeps the coroutine alive until OnSelectChest1 or another caller changes state.
        while (IsNotChangedState)
            yield return null;

    }

    /// <summary>
    /// Maps the clicked object's name to a slot; any name other than ChestCollision1 or
    /// ChestCollision2 counts as slot 2. All three items are set up again here, replacing what
    /// READY dealt: the picked slot always gets result reward 0, and the other two get rewards 1
    /// and 2 in random order.
    /// </summary>
    void OnSelectChest1(GameObject go)
    {
        var index = 0;
        if (go.name.Equals("ChestCollision1"))
        {
            index = 0;
        }
        else if (go.name.Equals("ChestCollision2"))
        {
            index = 1;
        }
        else
        {
            index = 2;
        }

        foreach (BoxCollider col in collisionSelect1)
        {
            col.enabled = false;
        }

        if (battleInfo != null)
        {
            uint rewardID = battleInfo.GetBattleResultRewardIDByIndex(0);
            int count = battleInfo.GetBattleResultRewardCountByIndex(0);
            shellItem[index].Setup(rewardID, count);

            // Random.Range with int bounds excludes the maximum, so this yields 0 or 1, giving a
            // starting reward index of 1 or 2.
            int rewardIndex = UnityEngine.Random.Range(0, 2) + 1;

            foreach (UIShellItem item in shellItem)
            {
                if (shellItem[index] == item)
                    continue;

                rewardID = battleInfo.GetBattleResultRewardIDByIndex(rewardIndex);
                count = battleInfo.GetBattleResultRewardCountByIndex(rewardIndex);
                item.Setup(rewardID, count);

                // Alternates between 1 and 2. A start of 2 gives the first unpicked item reward 2
                // and the second item reward 1.
                rewardIndex = rewardIndex == 1 ? 2 : 1;
            }
        }

        // Both values must be set before the shuffle stage, which reads firstSelectedIndex, and
        // before OnDisableItem, which skips selectedShellItem.
        selectedShellItem = shellItem[index];
        firstSelectedIndex = index;

        ChangeState(State.Idle);
    }

    /// <summary>
    /// Uses the same name-to-slot mapping as OnSelectChest1. The second pick gets result reward 1.
    /// The first item that is neither the first pick nor this pick gets reward 2, and the loop then
    /// stops. No state change happens here.
    /// </summary>
    void OnSelectChest2(GameObject go)
    {
        Debug.LogError("OnSelectChest2()");

        var index = 0;
        if (go.name.Equals("ChestCollision1"))
        {
            index = 0;
        }
        else if (go.name.Equals("ChestCollision2"))
        {
            index = 1;
        }
        else
        {
            index = 2;
        }

        foreach (BoxCollider col in collisionSelect2)
        {
            col.enabled = false;
        }

        if (battleInfo != null)
        {
            uint rewardID = battleInfo.GetBattleResultRewardIDByIndex(1);
            int count = battleInfo.GetBattleResultRewardCountByIndex(1);

            shellItem[index].id = rewardID;
            shellItem[index].count = count;

            shellItem[index].Setup(rewardID, count);

            foreach (UIShellItem item in shellItem)
            {
                // Skipping the first pick keeps its reward 0 visible.
                if (selectedShellItem == item)   // 이전에 선택된 것은 패스
                    continue;

                if (shellItem[index] == item)   // 여기서 선택된 것은 패스
                    continue;

                rewardID = battleInfo.GetBattleResultRewardIDByIndex(2);
                count = battleInfo.GetBattleResultRewardCountByIndex(2);

                item.Setup(rewardID, count);

                // Stopping here means only one item is filled, which is the single one left among
                // the three.
                break;
            }
        }
    }

    /// <summary>
    /// Shows "2.Result1" and sets up the buttons on the object that state.SetActive returns. Retry
    /// is hidden in event dungeons and in automatic mode. Confirm is hidden in automatic mode
    /// because AutomaticClear presses it.
    /// </summary>
    void OnFinishedSelect1(GameObject go)
    {
        GameObject goTemp = state.SetActive("2.Result1");

        if (goTemp != null)
        {
            GameObject goControlRet = GetControlGameObject("btnRetry", goTemp);

            if (goControlRet != null)
            {
                BattleInfo temp = GameDataManager.Instance.GetBattleInfo();
                if (temp != null)
                {
                    goControlRet.SetActive(!HotTimeDungeon.isEventDungeon(temp.DataDungeon.GetID()) && !AutomaticDef.Service.isWorking);
                }
            }

            goControlRet = GetControlGameObject("btnConfirmSelect", goTemp);
            if (goControlRet != null)
            {
                goControlRet.SetActive(!AutomaticDef.Service.isWorking);
            }

            // The share button appears only for a Facebook login.
            if (GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin)
            {
                if (GameDataManager.Instance.GetBattleInfo() != null)
                {
                    // The share button also needs a dungeon of type 3 whose ID is at or past the
                    // user's last dungeon. For example, LastDungeonID 12 shows it for dungeon 12
                    // and hides it for dungeon 11.
                    if (Root.Instance.UserInfo.LastDungeonID <= GameDataManager.Instance.GetBattleInfo().DataDungeon.GetID() && GameDataManager.Instance.GetBattleInfo().DataDungeon.GetTYPE() == 3)
                    {
                        btnFB.SetActive(true);
                    }
                    else
                    {
                        btnFB.SetActive(false);
                    }
                }
            }
            else
            {
                btnFB.SetActive(false);
            }
        }
        trigger.SetActive("2.Result1");

        if (!Root.Instance.UserInfo.isCompleteTutorial)
        {
            Messenger<float, string>.Broadcast("OnMoveNextStepDelay", 0f, "SelectShellGame", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        if (AutomaticDef.Service.isWorking)
        {
            ChangeState(State.AutomaticClear);
        }
    }

    /// <summary>
    /// Waits one second of real time, leaving early if the state changes. It then calls
    /// OnClickConfirmSelect with the confirm button found under state's active stage, which sends
    /// the clear request and switches to Idle.
    /// </summary>
    IEnumerator OnState_AutomaticClear()
    {
        float realTimeStartUp = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - realTimeStartUp < 1.0f)
        {
            if (IsNotChangedState == false)
                yield break;

            yield return null;
        }

        GameObject go = GetControlGameObject("btnConfirmSelect", state.GetActive());
        if (go != null)
            OnClickConfirmSelect(go);

        while (IsNotChangedState)
            yield return null;
    }

    /// <summary>
    /// Holds the machine with no action until some handler changes state.
    /// </summary>
    IEnumerator OnState_Idle()
    {
        while (IsNotChangedState)
            yield return null;
    }

    /// <summary>
    /// Puts every item except the first pick into its "Disable" stage.
    /// </summary>
    void OnDisableItem(GameObject go)
    {
        foreach (UIShellItem item in shellItem)
        {
            if (item == selectedShellItem)
                continue;

            item.state.SetActive("Disable");
        }
    }

    /// <summary>
    /// Opens the second selection stage and hides the second-round collider of the chest opened
    /// first, so it cannot be chosen again.
    /// </summary>
    void OnFinishedShuffle(GameObject go)
    {
        state.SetActive("4.Select2");
        trigger.SetActive("4.Select2");

        collisionSelect2[firstSelectedIndex].gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows "5.Result2" on both panels.
    /// </summary>
    void OnFinishedSelect2(GameObject go)
    {
        state.SetActive("5.Result2");
        trigger.SetActive("5.Result2");

        Debug.LogError("OnFinishedSelect2()");
    }

    /// <summary>
    /// Shares the current dungeon ID to Facebook; the call is skipped when there is no battle info.
    /// </summary>
    void OnClickFB(GameObject go)
    {
        if (GameDataManager.Instance.GetBattleInfo() != null)
            GFSDKManager.Instance.ShareLinkToFB(FB_ShareType.Stage, GameDataManager.Instance.GetBattleInfo().DataDungeon.GetID(), null);
    }

    /// <summary>
    /// Order matters. The area rating is read before GetRatingPointString can raise it. Play record
    /// data is built before the request. Completion checks run after the rating update so they can
    /// see the new value.
    /// </summary>
    void OnSendPacketClearDungeon(bool isRetry)
    {
        uint areaID = GameDataManager.Instance.GetBattleInfo().DataDungeon.GetBATTLEAREA_ID().GetID();
        int prevRating = Root.Instance.UserInfo.GetDungeonAreaRating(areaID);

        int isRetryCashValue = isRetry ? 1 : 0;
        SettingPlayRecordInfo();

        var ratingPointString = GetRatingPointString();

        var checkCompletionString = CompletionHelper.checkCompletionByClearDungeon();

        // A jump from area rating 2 to 3 adds a PerfectClear completion. Joining "A" and "B" gives
        // "A;B", and duplicates are removed before the payload is added.
        if (prevRating == 2 && Root.Instance.UserInfo.GetDungeonAreaRating(areaID) == 3)
        {
            var s = CompletionHelper.checkCompletion(ECompletionType.PerfectClear, areaID.ToString(), 1);

            if (s != string.Empty)
            {
                if (checkCompletionString != string.Empty)
                    checkCompletionString += ";";

                checkCompletionString += s;
            }
        }

        if (checkCompletionString != string.Empty)
        {
            checkCompletionString = CompletionHelper.Distinct(checkCompletionString);
            NetworkManager.Instance.AddPayload("checkCompletions", new object[] { checkCompletionString });
        }

        var ally = GameDataManager.Instance.GetBattleInfo().AllyInfo;
        // Only a summoned ally fills a key, placed by type. For example, a summoned RECOMMEND ally
        // with key 77 gives exosAllyKey 0 and followAllyKey 77; with no ally both are 0.
        uint exosAllyKey = (ally != null && ally.IsSummonAlly && ally.AllyInfoType == AllyInfo.AllyType.EXOS) ? ally.Key : 0;
        uint followAllyKey = (ally != null && ally.IsSummonAlly && ally.AllyInfoType == AllyInfo.AllyType.RECOMMEND) ? ally.Key : 0;
        // The play time is truncated toward zero when cast to int.
        int clearTime = (int)BattleSystem.Instance.BattlePlayTime;
        int attackPower = Root.Instance.UserInfo.GetCurrentDeckInfo().GetAttackPower();
        NetworkManager.Instance.Call(OnNetworkCallback_ClearDungeon, "DungeonService.clearDungeon",
                isRetryCashValue,
                BattleInfo.GetCharactersKeyString(battleInfo.DataDungeon.GetCLEAR_EXP(), true),
                battleInfo.GetTotalClearGold(),
                string.Empty,
                string.Empty,
                ratingPointString,
                battleInfo.ContinueCount,
                clearTime,
                attackPower,
                GetGuerrillaShopID(),
                exosAllyKey,
                followAllyKey,
                TimeHelper.GetServerCurrentTime(),
                GameDataManager.Instance.GetSibalsakiString()
                );
    }

    /// <summary>
    /// Applies the clearDungeon answer. Numeric fields arrive boxed as long and are unboxed to long
    /// before being narrowed to int. The confirm colliders are disabled first so the request cannot
    /// be sent twice from this screen.
    /// </summary>
    void OnNetworkCallback_ClearDungeon(Hashtable result)
    {
        foreach (GameObject btn in btnConfirms)
            btn.collider.enabled = false;

        int addAllyPoint = (int)(long)result["allyPoint"];
        if (addAllyPoint != 0)
        {
            Root.Instance.UserInfo.SetAllyPoint(addAllyPoint);
            Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        Root.Instance.UserInfo.ClearCharNewFlag();

        /// battleInfo 초기화 작업
        BattleInfo battleInfo = GameDataManager.Instance.GetBattleInfo();

        if (battleInfo.AllyInfo != null && battleInfo.AllyInfo.isExosAlly && battleInfo.AllyInfo.IsSummonAlly)
        {
            GameDataManager.Instance.UpdateExosAllyPlayTime(battleInfo.AllyInfo.GetMainCharInfo().ID);
        }

        // The server reward list is rebuilt from the answer, so any earlier entries are dropped
        // before the loops below add new ones.
        battleInfo.ClearServerRewards();

        // 보상 캐릭터
        ArrayList arrayListRewardChar = (ArrayList)result["rewardCharacterInfos"];
        if (arrayListRewardChar != null && arrayListRewardChar.Count > 0)
        {
            foreach (string ele in arrayListRewardChar)
            {
                // For example, "501,3002,5" adds character key 501 with ID 3002, sets Exp from
                // GetLEVEL(4), and records one reward for ID 3002.
                string[] attr = ele.Split(','); // key,id,exp
                uint id = uint.Parse(attr[1]);
                var charInfo = Root.Instance.UserInfo.AddNewCharInfo(uint.Parse(attr[0]), id);
                int exp = int.Parse(attr[2]);
                charInfo.Exp = charInfo.CharacterData.GetEXP_TABLE().GetLEVEL(exp - 1); // 보상 캐릭터 레벨 이상으로 보이야 하므로 (이미 +1 상태 전송을 받음)

                battleInfo.AddServerReward(id, 1);
            }
        }

        // 보상 장비
        ArrayList arrayListRewardItem = (ArrayList)result["rewardItemInfos"];
        if (arrayListRewardItem != null && arrayListRewardItem.Count > 0)
        {
            foreach (string ele in arrayListRewardItem)
            {
                string[] attr = ele.Split(','); // key,id,count
                uint key = uint.Parse(attr[0]);
                // The key is unsigned, so this skips only key 0. Entries of other types are still
                // added as server rewards, though they do not enter the inventory.
                if (key <= 0)
                    continue;

                uint id = uint.Parse(attr[1]);
                EBattleRewardType rewardType = GameHelper.GetBattleRewardTypeByID(id);
                int cnt = int.Parse(attr[2]);

                if (rewardType == EBattleRewardType.Equipment)
                {
                    Root.Instance.UserInfo.AddNewEquipItem(key, id, cnt);
                }
                else if (rewardType == EBattleRewardType.Material)
                {
                    Root.Instance.UserInfo.AddNewMaterialItem(key, id, cnt);
                }

                battleInfo.AddServerReward(id, cnt);
            }
        }

        UIBattleResult battleResult = UIWindowManager.Instance.GetUIWindowComponent<UIBattleResult>("BattleResult");

        // 레벨업한 캐릭터 붉은 테두리 표시
        string[] upKeys = ((string)result["expUpCharacterKeysString"]).Split(',');

        DeckInfo deckInfo = Root.Instance.UserInfo.GetCurrentDeckInfo();
        for (int i = 0; i < 5; i++)
        {
            var charInfo = deckInfo.GetCharInfo(i);
            if (charInfo == null)
                continue;

            string key = Array.Find(upKeys, (element) => element.Equals(charInfo.Key.ToString()));
            if (key != null)
            {
                battleResult.SetResultDeckItem(i, charInfo, battleInfo.dropCharacterExp);
                charInfo.Exp += battleInfo.dropCharacterExp;
            }
            else
            {
                battleResult.SetResultDeckItem(i, charInfo, 0);
            }
        }

        // Each listed character is marked as master, and one completion popup is queued per
        // character.
        if ((string)result["maxLevelRewardCharacterIDs"] != string.Empty)
        {
            var maxLvCharKeys = ((string)result["maxLevelRewardCharacterIDs"]).Split(',');
            for (var i = 0; i < maxLvCharKeys.Length; ++i)
            {
                Root.Instance.UserInfo.SetCharacterMaster(uint.Parse(maxLvCharKeys[i]));

                CompletionHelper.AddCompletionPopup(Localization.instance.Get("UI_LABEL_CHARACTER_MASTER_SYSTEM_REWARD_TITLE")
                    , EGoodsType.Cash
                    , "10"
                    , "1"
                    , Localization.instance.Get("UI_LABEL_CHARACTER_MASTER_SYSTEM_REWARD_DESC")
                    );
            }
        }

        // LastDungeonID only moves forward. A server value of 14 replaces 12, while 10 leaves it
        // at 12.
        if (Root.Instance.UserInfo.LastDungeonID < (int)(long)result["nextDungeonID"])
            Root.Instance.UserInfo.LastDungeonID = (int)(long)result["nextDungeonID"];

        Root.Instance.UserInfo.Gold = (int)(long)result["gold"];
        Root.Instance.UserInfo.SetCash((int)(long)result["cash"]);
        Root.Instance.UserInfo.Stamina = (int)(long)result["stamina"];
        if (SettingPrefs.Instance.LocalPushAlarm)
        {
            LocalPush.GetInstance().RechargedStaminaPushOn();
        }

        if (result["dungeonRetry"] != null)
        {
            Root.Instance.UserInfo.DungeonRetry = (Hashtable)result["dungeonRetry"];
        }

        // The old values are saved before Exp is overwritten. For example, 1200 before and 1350
        // after gives UserExp 150. The level-up flag compares Level, read after the Exp
        // assignment, with prevLevel.
        int prevExp = Root.Instance.UserInfo.Exp;
        int prevLevel = Root.Instance.UserInfo.Level;
        Root.Instance.UserInfo.Exp = (int)(long)result["userExp"];
        battleInfo.UserExp = Root.Instance.UserInfo.Exp - prevExp;
        battleInfo.CharacterExp = (int)(long)result["rewardCharacterExp"];
        battleResult.SetUserInfo(prevExp, Root.Instance.UserInfo.Exp, Root.Instance.UserInfo.Level > prevLevel);

        // A retryRandomCard of 0 ends the game and shows the result window with gold counting up
        // from 0. Any other value opens the shuffle for a second pick. The value is also kept as
        // retryCount, which sets how many result rewards SettingPlayRecordInfo records.
        if ((int)(long)result["retryRandomCard"] == 0)
        {
            gameObject.SetActive(false);
            battleResult.gameObject.SetActive(true);

            battleResult.labelGold.Setup(0, battleInfo.GetTotalClearGold(), 1.5f);
        }
        else
        {
            state.SetActive("3.Shuffle");
            trigger.SetActive("3.Shuffle");
        }

        battleInfo.retryCount = (int)(long)result["retryRandomCard"];

        if ((Hashtable)result["specialShop"] != null)
        {
            Root.Instance.UserInfo.SetSpecialShop(ESpecialShopType.Guerrilla, (Hashtable)result["specialShop"]);

            Messenger<string>.Broadcast("OnPushNotice", Localization.instance.Get("UI_LABEL_GUERRILLA_TITLE") + ";" + "Carlos", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        // Tests bits 0 to 31, with flag equal to 1 << i; for example, i 3 gives flag 8. Each
        // content whose bit is clear but is now enterable gets its bit set and a notice. Arena,
        // the first raid tier, Treasure and Daily also switch on their entry, and everything is
        // saved before the broadcast.
        var flag = 1;

        for (var i = 0; i < 32; ++i, flag <<= 1)
        {
            var isFlag = Root.Instance.UserInfo.LastDungeonContentsOpenFlag & flag;

            if (isFlag == 0 && Root.Instance.UserInfo.IsEnterContentByLastDungeon((EContentsByLastDungeon)i, false))
            {
                Root.Instance.UserInfo.LastDungeonContentsOpenFlag |= flag;
                var strLocal = Localization.instance.Get("UI_LABEL_OPEN_NOTICE_" + ((EContentsByLastDungeon)i).ToString());

                if (i == (int)EContentsByLastDungeon.Arena)
                {
                    strLocal += ";Arena";
                    GameDataManager.Instance.SetOpenContents(UIContentSelect.ContentsType.ARENA, true);
                }
                else if (i == (int)EContentsByLastDungeon.SingleRaidEasy
                      || i == (int)EContentsByLastDungeon.SingleRaidNormal
                      || i == (int)EContentsByLastDungeon.SingleRaidHard
                      || i == (int)EContentsByLastDungeon.MultiRaidEasy
                      || i == (int)EContentsByLastDungeon.MultiRaidNormal
                      || i == (int)EContentsByLastDungeon.MultiRaidHard
                      || i == (int)EContentsByLastDungeon.MultiRaidSpiderQueenEasy
                      || i == (int)EContentsByLastDungeon.SingleRaidSpiderQueenEasy
                      || i == (int)EContentsByLastDungeon.SingleRaidSpiderQueenNormal
                        )
                {
                    strLocal += ";Raid";
                    if (i == (int)EContentsByLastDungeon.SingleRaidEasy)
                        GameDataManager.Instance.SetOpenContents(UIContentSelect.ContentsType.EXPEDITION, true);
                }
                else if (i == (int)EContentsByLastDungeon.Treasure)
                {
                    strLocal += ";TreasureIsland";
                    GameDataManager.Instance.SetOpenContents(UIContentSelect.ContentsType.DAILY, true);
                }
                else if (i == (int)EContentsByLastDungeon.Daily)
                {
                    strLocal += ";DailyDungeon";
                    GameDataManager.Instance.SetOpenContents(UIContentSelect.ContentsType.HOTTIME, true);
                }
                GameDataManager.Instance.Save();
                Messenger<string>.Broadcast("OnPushNotice", strLocal, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        // Areas with event type 2 are recorded as cleared by ID.
        if (battleInfo.DataDungeon.GetBATTLEAREA_ID().GetEVENT_TYPE() == 2)
            GameDataManager.Instance.AddClearedDungeonID(battleInfo.DataDungeon.GetBATTLEAREA_ID().GetID());

        // Offers an ally request only for another player's recommended ally whose ally state is
        // still None.
        if (GameDataManager.Instance.GetBattleInfo().AllyInfo != null)
        {
            var key = GameDataManager.Instance.GetBattleInfo().AllyInfo.Key;
            if (key != Root.Instance.UserInfo.Key)
            {
                var allyInfo = Root.Instance.UserInfo.GetAlly(key);
                if (allyInfo != null)
                {
                    if (allyInfo.State == EAllyStateType.None && allyInfo.AllyInfoType == AllyInfo.AllyType.RECOMMEND)
                    {
                        var obj = Root.Instance.CommonUIManager.GetControlGameObject("AllyRequest", null);
                        if (obj != null)
                        {
                            var uiAllyRequest = obj.GetComponent<UIAllyRequest>();
                            if (uiAllyRequest != null)
                            {
                                uiAllyRequest.AllyInfo = allyInfo;
                                uiAllyRequest.gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }

        Messenger.Broadcast("OnShowNotice", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Sets the portrait by nation name. It deals result rewards 0 to 2 onto the items in shuffled
    /// order, shows the retry price, and picks a random reward line and matching voice file for
    /// each label. Only the trigger is switched to "0.Ready" here.
    /// </summary>
    IEnumerator OnState_READY()
    {
        // 포트레잇 설정
        if (Root.Instance != null)
        {
            portrait.SetActive(((ENation)Root.Instance.UserInfo.SelectedNation).ToString());
        }

        int[] rewardIndexs = { 0, 1, 2 };
        MathHelper.Shuffle(rewardIndexs);

        if (GameDataManager.Instance != null)
        {
            var index = 0;
            foreach (UIShellItem item in shellItem)
            {
                if (battleInfo != null)
                {
                    uint rewardID = battleInfo.GetBattleResultRewardIDByIndex(rewardIndexs[index]);
                    item.Setup(rewardID, battleInfo.GetBattleResultRewardCountByIndex(rewardIndexs[index]));
                }

                index++;
            }

            labelRetryXes.text = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>(new object[] { "prices", "retryRandomCard" }).ToString();
        }

        // 잘못된 습득물 멘트 처리
        if (Root.Instance != null)
        {
            foreach (var element in labelReward)
            { 
                // Draws 0 to 2, since the int maximum is excluded. Index 2 picks the "..2" text
                // key and the "_SelectCard3.wav" sound for the nation.
                var index = UnityEngine.Random.Range(0, 3);
                element.text = Localization.instance.Get("UI_LABEL_REWARD_" + ((ENation)Root.Instance.UserInfo.SelectedNation).ToString() + index.ToString());

                PlayCharacterSoundOnEnable playSound = element.GetComponent<PlayCharacterSoundOnEnable>();
                if (playSound != null)
                    playSound.soundFileName = "UI/" + ((ENation)Root.Instance.UserInfo.SelectedNation).ToString() + "_SelectCard" + (index + 1).ToString() + ".wav";
            }
        }

        trigger.SetActive("0.Ready");

        while (IsNotChangedState)
            yield return null;

        yield return null;
    }

    /// <summary>
    /// Waits until the state changes and takes no other action.
    /// </summary>
    IEnumerator OnState_CLEARED()
    {
        while (IsNotChangedState)
            yield return null;

        yield return null;
    }

    /// <summary>
    /// Resets the play record, then adds the first retryCount + 1 result rewards, so retryCount 1
    /// records indices 0 and 1. It then adds every monster drop, wave gold, continue count and each
    /// killed monster ID.
    /// </summary>
    void SettingPlayRecordInfo()
    {
        // This local reads battle info from GameDataManager again instead of using the cached
        // field.
        BattleInfo battleInfo = GameDataManager.Instance.GetBattleInfo();
        PlayRecordInfo playRecordInfo = GameDataManager.Instance.GetPlayRecordInfo();

        playRecordInfo.GainGold = 0;
        playRecordInfo.ClearItemList();
        playRecordInfo.ClearCharacterList();

        int index;
        for (index = 0; index < battleInfo.retryCount + 1; index++)
        {
            uint rewardID = battleInfo.GetBattleResultRewardIDByIndex(index);
            int count = battleInfo.GetBattleResultRewardCountByIndex(index);
            EBattleRewardType type = GameHelper.GetBattleRewardTypeByID(rewardID);

            if (type == EBattleRewardType.Gold)
                playRecordInfo.GainGold += (int)rewardID;
            else if (type == EBattleRewardType.Character)
                playRecordInfo.AddCharacter(rewardID, 1);
            else if (type == EBattleRewardType.Equipment)
                playRecordInfo.AddItem(rewardID, count);
            else if (type == EBattleRewardType.Material)
                playRecordInfo.AddItem(rewardID, count);
        }

        for (index = 0; index < battleInfo.GetBattleMonsterRewardCount(); index++)
        {
            uint rewardID = battleInfo.GetBattleMonsterRewardIDByIndex(index);
            int count = battleInfo.GetBattleMonsterRewardCountByIndex(index);
            EBattleRewardType type = GameHelper.GetBattleRewardTypeByID(rewardID);

            if (type == EBattleRewardType.Gold)
                playRecordInfo.GainGold += (int)rewardID;
            else if (type == EBattleRewardType.Character)
                playRecordInfo.AddCharacter(rewardID, 1);
            else if (type == EBattleRewardType.Equipment)
                playRecordInfo.AddItem(rewardID, count);
            else if (type == EBattleRewardType.Material)
                playRecordInfo.AddItem(rewardID, count);
        }

        // The record's clear dungeon ID comes from the battle info ID.
        playRecordInfo.clearDungeonID = battleInfo.ID;

        playRecordInfo.GainGold += battleInfo.WaveClearGold;

        playRecordInfo.ContinueCount = battleInfo.ContinueCount;

        foreach (uint ID in BattleSystem.Instance.monsterIDList)
        {
            playRecordInfo.AddKilledMonsterID(ID);
        }
    }
}
