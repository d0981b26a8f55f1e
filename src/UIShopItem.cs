/*
 * Drives one entry in a shop list: it shows the entry's name, description, cost, rebuy cooldown
 * and buff badges, and runs the purchase flow for it. The GameObject's name is parsed as the shop
 * ID for DataShop lookups and for the user's rebuy record. A click goes through OnClickBuy, which
 * checks sellout, free and balance cases, then ShowWarnning's confirmation box, then
 * OnMessageBoxCallback_Buy, which makes a server call chosen by `state`. Each network callback
 * writes results into Root.Instance.UserInfo, stores the record built by ResetRebuyInfoLocal and
 * redraws through SetRebuy, which runs SetRebuyState before SetRebuyUI. Update calls
 * CountRebuyTimer every frame and refreshes the hot-time texts at most every 0.1 seconds of real
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIShopItem : MonoBehaviour
{
    /// <summary>
    /// Activated in OnClickBuy for every non-package click, before any of the purchase checks run.
    /// </summary>
    public GameObject clickDelay;
    /// <summary>
    /// Its UILabel shows the remaining cooldown text written by CountRebuyTimer; SetRebuy hides it
    /// first and SetUI shows it again only while a cooldown should be visible.
    /// </summary>
    public GameObject labelRebuy;
    /// <summary>
    /// Its UISlider receives the remaining fraction of the rebuy period from CountRebuyTimer; SetUI
    /// shows or hides it together with labelRebuy.
    /// </summary>
    public GameObject progressbarRebuy;
    public UILabel labelName;
    public UILabel labelDesc;
    public UILabel labelCost;
    public UISprite spriteNation;
    public UISprite spriteItem;
    public UISprite spriteCost;
    /// <summary>
    /// SetUI toggles both its BoxCollider and its active state, and SetRebuyUI reads activeSelf to
    /// decide whether freeEffect plays.
    /// </summary>
    public UIButtonActivate btnBuy;
    /// <summary>
    /// Used only by DownloadImage, which sets its url and then waits on its isLoadedTexture flag.
    /// </summary>
    public DownloadTexture downTexPackage;

    /// <summary>
    /// Compared with EShopCategory values: PackageItem skips the rebuy UI and the normal purchase
    /// path, and for other entries it picks which ShopService call OnMessageBoxCallback_Buy makes.
    /// </summary>
    public uint state;
    private uint _shopItemID;
    /// <summary>
    /// Set only by the shopItemID setter; Update calls dataShop.GetDESC() while the
    /// BuffBonusCharacterGacha hot time is active, so that setter must have run with a valid ID
    /// first.
    /// </summary>
    private DataShop dataShop;

    public GameObject goBonus;
    public GameObject freeEffect;

    /// <summary>
    /// Expiry minus server time, written by SetRebuyState and by CountRebuyTimer; a strictly
    /// positive value means the cooldown is still running.
    /// </summary>
    private System.TimeSpan rebuyRemainTime;
    /// <summary>
    /// Real-time stamp of the last hot-time refresh in Update; OnEnable sets it to 0 so the next
    /// refresh after enabling doesn't wait on a stamp from before the disable.
    /// </summary>
    private float updateBuffTime;
    /// <summary>
    /// The "Character" child found under "Info" in OnEnable; it stays null when either child is
    /// missing, and Update then skips the ratio-up badge.
    /// </summary>
    private GameObject goBuffCharacter;

    /// <summary>
    /// Field initializer, so the shop table is fetched once per instance when the component is
    /// created; every lookup into it uses the parsed GameObject name as its key.
    /// </summary>
    Dictionary<uint, DataShop> dic = DataShop.GetDicDataShop();

    /// <summary>
    /// Normal means buyable now, RebuyDelay means a cooldown is running, and Sellout means the
    /// count limit is reached; only SetRebuyUI sets Sellout, and only for the daily rebuy types.
    /// </summary>
    private enum RebuyState
    {
        Normal,
        RebuyDelay,
        Sellout,
    }
    #region DB variable
    /// <summary>
    /// Cached description built by the shopItemID setter, with the bonus-gacha line appended for
    /// character entries; Update falls back to it whenever no BuffBonusCharacterGacha hot time
    /// exists.
    /// </summary>
    private string dataShopDesc = string.Empty;
    private string cashCost = string.Empty;
    #endregion
    /// <summary>
    /// Set to Normal or RebuyDelay by SetRebuyState and possibly raised to Sellout by SetRebuyUI;
    /// OnClickBuy and ResetRebuyInfoLocal read it, and it holds the enum default, Normal, until
    /// SetRebuy first runs.
    /// </summary>
    RebuyState checkRebuyState;
    /// <summary>
    /// Becomes true only after CountRebuyTimer has seen a positive remaining time, so the refresh
    /// at expiry fires once and not on every later frame past the expiry.
    /// </summary>
    bool checkRebuyCompletion = false;

    /// <summary>
    /// The setter does work only when the value changes; because _shopItemID starts at 0, assigning
    /// 0 to a fresh item does nothing.
    /// </summary>
    public uint shopItemID
    {
        get
        {
            return _shopItemID;
        }
        set
        {
            if (_shopItemID != value)
            {
                // When no row matches, dataShop and the cached description keep their earlier
                // values, yet the new ID is still stored below.
                DataShop temp = DataShop.GetByID(value);
                if (temp != null)
                {
                    dataShop = temp;
                    dataShopDesc = temp.GetDESC();
                    // The extra grade line is added only for Character-category rows that have a
                    // BONUS value resolving to a gacha row; other rows keep the bare DESC.
                    if (temp.GetCATEGORY() == (uint)EShopCategory.Character && temp.GetBONUS() != null)
                    {
                        DataGacha gacha = DataGacha.GetByEnumID(temp.GetBONUS());
                        if (gacha != null)
                        {
                            dataShopDesc += "\n";
                            dataShopDesc += string.Format(Localization.instance.Get("UI_LABEL_NONE_BUFF_GACHA_GRADE_DESC"), gacha.GetDESC());
                        }
                    }
                    // The description label is written only when it is assigned.
                    if (labelDesc != null)
                    {
                        labelDesc.text = dataShopDesc;
                    }
                }
                // Stored even when the lookup above failed, so the getter reports the requested ID
                // either way.
                _shopItemID = value;
            }
            
        }
    }
    
    /// <summary>
    /// Subscribes SetRebuy to the "SetRebuy" broadcast sent by the cash purchase callbacks, so
    /// every enabled item redraws its rebuy state after such a purchase; OnDisable removes the
    /// listener again.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("SetRebuy", SetRebuy);
        // The badge object is resolved once per enable, by searching for "Info" and then
        // "Character" beneath it.
        Transform info = GameObjectHelper.Search(transform, "Info");
        if (info != null)
        {
            Transform tempGo = GameObjectHelper.Search(info, "Character");
            if (tempGo != null)
            {
                goBuffCharacter = tempGo.gameObject;
            }
        }
        updateBuffTime = 0f;
    }
    
    void OnDisable()
    {
        Messenger.RemoveListener("SetRebuy", SetRebuy);
    }
    
    /// <summary>
    /// The cooldown timer runs every frame, while the description and badge refresh is throttled by
    /// updateBuffTime.
    /// </summary>
    void Update()
    {
        CountRebuyTimer();
        
        // realtimeSinceStartup is unscaled time, so the 0.1-second throttle still works while
        // Time.timeScale is 0.
        if (Time.realtimeSinceStartup - updateBuffTime > 0.1f)
        {
            // While the bonus hot time is active, the text is rebuilt from the raw DESC plus a
            // line with the hot-time grade and remaining time; otherwise the cached dataShopDesc
            // is shown.
            if (HotTime.isExist(ECompletionType.BuffBonusCharacterGacha, shopItemID) == true)
            {
                string description = dataShop.GetDESC();
                DataGacha gacha = HotTime.GetDataGacha(ECompletionType.BuffBonusCharacterGacha, shopItemID);
                if (gacha != null)
                {
                    description += "\n";
                    description += string.Format(Localization.instance.Get("UI_LABEL_BUFF_GACHA_GRADE_DESC"), gacha.GetDESC(), HotTime.GetRemainTimeToString(ECompletionType.BuffBonusCharacterGacha, shopItemID, true));
                }
                labelDesc.text = description;
            }
            else
            {
                labelDesc.text = dataShopDesc;
            }

            if (goBuffCharacter != null)
            {
                // The badge is visible only while a BuffCharacterGachaRatioUp hot time exists for
                // this item, and its children are filled only in that case.
                goBuffCharacter.SetActive(HotTime.isExist(ECompletionType.BuffCharacterGachaRatioUp, shopItemID));
                if (goBuffCharacter.activeSelf)
                {
                    Transform tr = GameObjectHelper.Search(goBuffCharacter.transform, "LabelTme");
                    if (tr != null)
                    {
                        UILabel label = tr.gameObject.GetComponent<UILabel>();
                        if (label != null)
                        {
                            label.text = HotTime.GetRemainTimeToString(ECompletionType.BuffCharacterGachaRatioUp, shopItemID, true);
                        }
                    }
                    tr = GameObjectHelper.Search(goBuffCharacter.transform, "CharImg");
                    if (tr != null)
                    {
                        UISprite image = tr.gameObject.GetComponent<UISprite>();
                        if (image != null)
                        {
                            HashSet<string> icons = HotTime.GetIcons(ECompletionType.BuffCharacterGachaRatioUp, shopItemID);
                            // More than one icon selects the shared "Event" sprite; with exactly
                            // one, the loop assigns that one name; an empty set leaves the sprite
                            // unchanged.
                            if (icons.Count > 1)
                            {
                                image.spriteName = "Event";
                            }
                            else
                            {
                                foreach (string temp in icons)
                                {
                                    image.spriteName = temp;
                                }
                            }
                        }
                    }
                    tr = GameObjectHelper.Search(goBuffCharacter.transform, "LabelDesc");
                    if (tr != null)
                    {
                        UILabel label = tr.gameObject.GetComponent<UILabel>();
                        if (label != null)
                        {
                            label.text = Localization.instance.Get("UI_LABEL_BUFF_CHARACTER_GACHA_RATEUP_DESC");
                        }
                    }
                }
            }
            // Stamped only after a refresh, so the next one happens at least 0.1 s later.
            updateBuffTime = Time.realtimeSinceStartup;
        }
        
    }
    /// <summary>
    /// Coroutine that parses the GameObject name as a package shop ID, points the downloader at
    /// that row's background URL with "Icon" put into its format slot, and returns only once the
    /// texture is loaded.
    /// </summary>
    public IEnumerator DownloadImage()
    {
        DataPackageShop data = DataPackageShop.GetByID(uint.Parse(this.gameObject.name));

        downTexPackage.url = string.Format(data.GetBACKGRUOND_URL(), "Icon");
        Debug.Log("[UIPackageShop] url = " + downTexPackage.url);
        // When a texture is already loaded, the flag is cleared and a new download coroutine is
        // started on this component; otherwise the downloader's GameObject is activated and no
        // download is started here.
        if (downTexPackage.isLoadedTexture)
        {
            downTexPackage.isLoadedTexture = false;
            StartCoroutine(downTexPackage.DownloadURLTexture());
        }
        else
        {
            downTexPackage.gameObject.SetActive(true);
        }
        // Yields one frame at a time until the downloader reports the texture as loaded, so a
        // caller that yields on this coroutine resumes only after that.
        while (!downTexPackage.isLoadedTexture)
        {

            yield return null;
        }
    }

    /// <summary>
    /// Package items are skipped; for the rest both rebuy widgets are hidden first, then the state
    /// is computed, and only then is the UI drawn, because SetRebuyUI reads checkRebuyState and may
    /// raise it to Sellout.
    /// </summary>
    public void SetRebuy()
    {
        if(this.state != (uint)EShopCategory.PackageItem)
        {
            labelRebuy.SetActive(false);
            progressbarRebuy.SetActive(false);
            
            SetRebuyState();
            SetRebuyUI();
        }
    }
    private void SetRebuyState()
    {
        DataShop shopDesc;
        RebuyInfo rebuyLocalInfo = new RebuyInfo();

        // When the name is not in the shop table, the newly constructed RebuyInfo is used
        // unchanged for the expiry calculation.
        if(dic.TryGetValue(uint.Parse(base.name),out shopDesc))
        {
            rebuyLocalInfo = Root.Instance.UserInfo.GetRebuyLocalInfo(shopDesc.GetID());
        }
        rebuyRemainTime = rebuyLocalInfo._expiredTime - TimeHelper.GetServerCurrentTime();
            
        // Only a strictly positive remaining time counts as a cooldown; zero or negative gives
        // Normal, and Sellout is left to SetRebuyUI.
        if (System.TimeSpan.Zero < rebuyRemainTime)
        {
            checkRebuyState = RebuyState.RebuyDelay;
        }
        else
        {
            checkRebuyState = RebuyState.Normal;
        }
    }

    /// <summary>
    /// Builds the updated rebuy record for a purchase that just succeeded; each network callback
    /// stores the result with SetRebuyLocalInfo before redrawing, and when the state is not Normal
    /// the record comes back unchanged.
    /// </summary>
    public RebuyInfo ResetRebuyInfoLocal()
    {
        DataShop shopDesc;
        uint i = 0;
        // TryParse leaves i at 0 when the name isn't numeric, while the dictionary lookup below
        // uses uint.Parse on the same name.
        uint.TryParse(this.gameObject.name, out i);
        RebuyInfo rebuyLocalInfo = Root.Instance.UserInfo.GetRebuyLocalInfo(i);


        if (dic.TryGetValue(uint.Parse(base.name), out shopDesc))
        {
            if (checkRebuyState == RebuyState.Normal)
            {
                // The five-argument TimeSpan is (days, hours, minutes, seconds, milliseconds), so
                // REBUY_PERIOD counts minutes; for example, a period of 1440 puts the next expiry
                // 24 hours after the current server time.
                System.DateTime nextExpiredDate =
                    TimeHelper.GetServerCurrentTime() + new System.TimeSpan(0, 0, shopDesc.GetREBUY_PERIOD(), 0, 0);
                // The expiry is kept as a string and as a DateTime parsed back from that string,
                // so both fields hold the same value, with the precision the string format keeps.
                rebuyLocalInfo.expiredTime = nextExpiredDate.ToString();
                rebuyLocalInfo._expiredTime = System.DateTime.Parse(rebuyLocalInfo.expiredTime);
                
                //월비 쇼핑 정복 때문에 추가
                if (shopDesc.GetLIMITED_TYPE() == (uint)EShopLimitedType.Monthly)
                {
                    // A missing reward expiry, null or empty, starts from the current server time;
                    // an existing one is extended from its stored value instead.
                    if (rebuyLocalInfo.rewardExpiredTime == string.Empty || rebuyLocalInfo.rewardExpiredTime == null)
                    {
                        System.DateTime rewardExpiredTime = TimeHelper.GetServerCurrentTime();
                        rebuyLocalInfo.rewardExpiredTime = rewardExpiredTime.ToString();
                    }

                    //monthly quest 구입개수에 따라 종료시간이 변하는 코드 추가
                    Hashtable value = MiniJsonExtensions.hashtableFromJson(shopDesc.GetVALUE());
                    // The base extension in days comes from the "period" key of the row's JSON
                    // VALUE and is raised by the rewardValue of the first daily BuyMonthly or
                    // BuyMonthly_2 completion that is waiting for its reward.
                    int reward_period = int.Parse(value["period"].ToString());
                    List<CompletionInfo> completionList = Root.Instance.UserInfo.GetCompletionByCategory((int)ECompletionCategory.Daily);
                    completionList = completionList.FindAll(c => c.rewardState == (int)ECompletionRewardState.WaitForReward && (c.type == (int)ECompletionType.BuyMonthly ||(int)ECompletionType.BuyMonthly_2 == c.type ));
                    if(completionList.Count > 0)
                    {
                        reward_period += int.Parse(completionList[0].rewardValue);
                    }
                    // For example, a period of 30 plus a pending rewardValue of "5" moves the
                    // stored reward expiry 35 days past its previous value.
                    rebuyLocalInfo.rewardExpiredTime
                        = (System.DateTime.Parse(rebuyLocalInfo.rewardExpiredTime) + new System.TimeSpan(reward_period, 0, 0, 0, 0)).ToString();
                }
                
                // Counted only on the Normal path; SetRebuyUI compares this count with the limit
                // for the daily types to decide Sellout.
                rebuyLocalInfo.rebuyCount += 1;//리턴상품구입을했으므로 1증가
                Debug.Log(rebuyLocalInfo.rebuyCount);
            }
        }

        return rebuyLocalInfo;
    }

    /// <summary>
    /// Reads the row's limited type, limit, cost text and name, possibly raises the state to
    /// Sellout, then calls SetUI with flags chosen by limited type and state; it ends with the free
    /// effect and the monthly label.
    /// </summary>
    private void SetRebuyUI()
    {
        DataShop shopDesc;
        EShopLimitedType limitedType = EShopLimitedType.None;
        // Read by the name's ID; this record's rebuyCount drives the Sellout check below.
        RebuyInfo rebuyInfo = Root.Instance.UserInfo.GetRebuyLocalInfo(uint.Parse(this.gameObject.name));
        string temp = string.Empty;
        string cost_font = string.Empty;
        string shop_name = string.Empty;

        // Stays 0, and limitedType stays None, when the name is not in the shop table, which leads
        // to the None error branch below.
        int limited_count = 0;
        if (dic.TryGetValue(uint.Parse(base.name), out shopDesc))
        {
            limitedType = (EShopLimitedType)shopDesc.GetLIMITED_TYPE();
            limited_count = GetShopLimitedCount(shopDesc);
            temp = GetShopCost(shopDesc);
            shop_name = shopDesc.GetNAME();

            // Sellout applies only to the three daily types: with a limit of 3 and a rebuyCount of
            // 3, the item is marked sold out.
            if (limitedType == EShopLimitedType.DailyFreeRebuy || limitedType == EShopLimitedType.DailyRebuy || limitedType == EShopLimitedType.DailyRebuyVip)
            {
                if (rebuyInfo.rebuyCount >= limited_count)
                {
                    checkRebuyState = RebuyState.Sellout;
                }
            }

            switch ((EGoodsType)shopDesc.GetCOST_TYPE())
            {
                case EGoodsType.Dollar:
                    break;
                case EGoodsType.Cash:
                    cost_font = "Cash";
                    break;
                case EGoodsType.Gold:
                    cost_font = "Coin";
                    break;
                case EGoodsType.AllyPoint:
                    cost_font = "AllyPoint";
                    break;
                case EGoodsType.SkullRing:
                    cost_font = "SkullRing";
                    break;
                case EGoodsType.Trophy:
                    cost_font = "Trophy";
                    break;
                case EGoodsType.Silver:
                    cost_font = "Silver";
                    break;
                case EGoodsType.Gem:
                    cost_font = "Gem";
                    break;
            }
        }

        // SetUI's flags are, in order: buy-collider enabled, buy button active, cost sprite shown,
        // rebuy label and progress bar shown.
        switch ((EShopLimitedType)limitedType)
        {
            case EShopLimitedType.None:
                Debug.LogError("EShopLimitedType is None!");
                break;
            case EShopLimitedType.Normal:
                break;
            // During a cooldown the buy button is hidden while the cost sprite and progress bar
            // show; in Normal the button shows and the sprite and bar are hidden.
            case EShopLimitedType.Rebuy:
                if (checkRebuyState == RebuyState.RebuyDelay)
                {
                    SetUI(temp, "RenvanixNumber", true, false, true, true);
                }
                else if (checkRebuyState == RebuyState.Normal)
                {
                    SetUI(temp, "RenvanixNumber", true, true, false, false);
                }
                else if (checkRebuyState == RebuyState.Sellout)
                {
                    Debug.LogError("Items that can not be sold");
                }
                break;
            // Same cooldown layout as Rebuy, but in Normal the cost sprite stays visible, and
            // Sellout replaces the cost with the localized sold-out text in the font style.
            case EShopLimitedType.DailyRebuy:
                if (checkRebuyState == RebuyState.RebuyDelay)
                {
                    SetUI(temp, "RenvanixNumber", true, false, true, true);
                }
                else if (checkRebuyState == RebuyState.Normal)
                {
                    SetUI(temp, "RenvanixNumber", true, true, true, false);
                }
                else if (checkRebuyState == RebuyState.Sellout)
                {
                    temp = Localization.instance.Get("UI_LABEL_SHOP_ITEM_SELLOUT");
                    SetUI(temp, "RenvanixFont", true, true, false, false);
                }

                // The name gets the remaining count, limit minus purchases, re-read from the rebuy
                // record; for example, a limit of 5 with 2 bought shows "Name (3)".
                labelName.text = shop_name + " ("
                    + (limited_count - Root.Instance.UserInfo.GetRebuyLocalInfo(uint.Parse(this.gameObject.name)).rebuyCount).ToString()
                    + ")";
                break;
            // During a cooldown the button and cost stay visible together with the timer; in
            // Normal the cost label shows the localized free text in the font style, with no cost
            // sprite.
            case EShopLimitedType.FreeRebuy:
                if (checkRebuyState == RebuyState.RebuyDelay)
                {
                    SetUI(temp, "RenvanixNumber", true, true, true, true);
                }
                else if (checkRebuyState == RebuyState.Normal)
                {
                    temp = Localization.instance.Get("UI_LABEL_SHOP_ITEM_FREE");
                    SetUI(temp, "RenvanixFont", true, true, false, false);
                }
                else if (checkRebuyState == RebuyState.Sellout)
                {
                    Debug.LogError("Items that can not be sold");
                }
                break;
            // Like FreeRebuy, plus a sold-out text once the daily limit is reached and the
            // remaining-count suffix on the name.
            case EShopLimitedType.DailyFreeRebuy:
                if (checkRebuyState == RebuyState.RebuyDelay)
                {
                    SetUI(temp, "RenvanixNumber", true, true, true, true);
                }
                else if (checkRebuyState == RebuyState.Normal)
                {
                    temp = Localization.instance.Get("UI_LABEL_SHOP_ITEM_FREE");
                    SetUI(temp, "RenvanixFont", true, true, false, false);
                }
                else if (checkRebuyState == RebuyState.Sellout)
                {
                    temp = Localization.instance.Get("UI_LABEL_SHOP_ITEM_SELLOUT");
                    SetUI(temp, "RenvanixFont", true, true, false, false);
                }

                labelName.text = shop_name + " ("
                    + (limited_count - Root.Instance.UserInfo.GetRebuyLocalInfo(uint.Parse(this.gameObject.name)).rebuyCount).ToString()
                    + ")";
                break;
            // During a cooldown the button, cost sprite and monthly label are hidden and only the
            // timer shows; in Normal, MyCard builds also show the cost sprite.
            case EShopLimitedType.Monthly:
                if (checkRebuyState == RebuyState.RebuyDelay)
                {
                    SetUI(temp, "RenvanixNumber", true, false, false, true);
                    goMonthlyEvent.SetActive(false);
                }
                else if (checkRebuyState == RebuyState.Normal)
                {
                    if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
                    {
                        SetUI(temp, "RenvanixNumber", true, true, true, false);
                    }
                    else
                    {
                        SetUI(temp, "RenvanixNumber", true, true, false, false);
                    }

                    //monthly quest추가
                    List<CompletionInfo> completionList = Root.Instance.UserInfo.GetCompletionByCategory((int)ECompletionCategory.Daily);
                    // The extra-days label shows only when a daily BuyMonthly_2 completion is
                    // waiting for its reward, formatted with that completion's rewardValue.
                    completionList = completionList.FindAll(c => c.rewardState == (int)ECompletionRewardState.WaitForReward && (int)ECompletionType.BuyMonthly_2 == c.type);
                    goMonthlyEvent.SetActive(completionList.Count > 0);
                    if (completionList.Count > 0)
                    {
                        labelMonthlyEvent.text = string.Format(Localization.instance.Get("UI_LABEL_MONTHLY_DAY_ADD"), completionList[0].rewardValue);
                    }
                }
                else if (checkRebuyState == RebuyState.Sellout)
                {
                    Debug.LogError("Items that can not be sold");
                }
                break;
            // Logs and draws nothing, so the widgets keep whatever state SetRebuy and earlier
            // calls left them in.
            case EShopLimitedType.RebuyVip:
                Debug.Log("current not used");
                if (checkRebuyState == RebuyState.RebuyDelay)
                {
                }
                else if (checkRebuyState == RebuyState.Normal)
                {
                }
                else if (checkRebuyState == RebuyState.Sellout)
                {
                    Debug.LogError("Items that can not be sold");
                }
                break;
            // Same layout as DailyRebuy; its limit comes from the VIP balance table through
            // GetShopLimitedCount.
            case EShopLimitedType.DailyRebuyVip:
                if (checkRebuyState == RebuyState.RebuyDelay)
                {
                    SetUI(temp, "RenvanixNumber", true, false, true, true);
                }
                else if (checkRebuyState == RebuyState.Normal)
                {
                    SetUI(temp, "RenvanixNumber", true, true, true, false);
                }
                else if (checkRebuyState == RebuyState.Sellout)
                {
                    temp = Localization.instance.Get("UI_LABEL_SHOP_ITEM_SELLOUT");
                    SetUI(temp, "RenvanixFont", true, true, false, false);
                }

                labelName.text = shop_name + " ("
                    + (limited_count - Root.Instance.UserInfo.GetRebuyLocalInfo(uint.Parse(this.gameObject.name)).rebuyCount).ToString()
                    + ")";
                break;
        }

        // Compared by text: GetShopCost returns this same localized string for any zero cost, so
        // zero-cost entries get the effect too, but only while the buy button is active.
        if (temp == Localization.instance.Get("UI_LABEL_SHOP_ITEM_FREE") && btnBuy.gameObject.activeSelf)
        {
            freeEffect.SetActive(true);
        }
        else
        {
            freeEffect.SetActive(false);
        }

        // Monthly branches manage the monthly label themselves; every other type hides it here.
        if (limitedType != EShopLimitedType.Monthly)
        {
            goMonthlyEvent.SetActive(false);
        }
    }

    //월비 쇼핑 정복 때문에 연장 시간 표시하는 라벨 추가
    public GameObject goMonthlyEvent;
    /// <summary>
    /// Filled only in the Monthly Normal branch of SetRebuyUI.
    /// </summary>
    public UILabel labelMonthlyEvent;

    /// <summary>
    /// The button's collider and its active state are separate flags, so the button can be shown
    /// with its collider disabled; the last flag drives both the rebuy label and the progress bar.
    /// </summary>
    private void SetUI(string labelCostText, string labelFontName, bool buttonColliderEnabled, bool buttonActive, bool costSpriteActive, bool rebuyProgressbarActive)
    {
        labelCost.text = labelCostText;

        spriteCost.gameObject.SetActive(costSpriteActive);

        btnBuy.GetComponent<BoxCollider>().enabled = buttonColliderEnabled;

        btnBuy.gameObject.SetActive(buttonActive);

        labelRebuy.SetActive(rebuyProgressbarActive);

        progressbarRebuy.SetActive(rebuyProgressbarActive);
    }
    /// <summary>
    /// Runs every frame from Update: it re-reads the rebuy record, writes the remaining-time text
    /// and slider while the cooldown runs, and triggers one redraw after it ends.
    /// </summary>
    private void CountRebuyTimer()
    {
        RebuyInfo rebuyLocalInfo = Root.Instance.UserInfo.GetRebuyLocalInfo(uint.Parse(this.gameObject.name));
        rebuyRemainTime = rebuyLocalInfo._expiredTime - TimeHelper.GetServerCurrentTime();
        // Both branches require the expiry string to be set, so a record with no stored expiry is
        // ignored.
        if (System.TimeSpan.Zero < rebuyRemainTime && rebuyLocalInfo.expiredTime != null)
        {
            if (labelRebuy.GetComponent<UILabel>() != null)
            {
                labelRebuy.GetComponent<UILabel>().text = TimeHelper.GetDiffTimeToCurrentTimeAnGetFullString(rebuyLocalInfo._expiredTime);
            }
            DataShop result;
            if (dic.TryGetValue(uint.Parse(base.name), out result))
            {
                // Skipped when the rebuy period is 0, which also keeps the division below from
                // running with a zero divisor.
                if (0 < result.GetREBUY_PERIOD())
                {
                    float remainTime = (float)rebuyRemainTime.TotalSeconds;
                    int maxTime = result.GetREBUY_PERIOD() * 60;
                    // remainTime is a float, so this is float division: with a 60-minute period
                    // and 900 s remaining, 900 / 3600 gives a slider value of 0.25.
                    float percentage = remainTime / maxTime;

                    if (progressbarRebuy.GetComponent<UISlider>() != null)
                    {
                        progressbarRebuy.GetComponent<UISlider>().sliderValue = percentage;
                    }
                }
            }
            // Arms the one-time redraw that fires after the cooldown ends.
            checkRebuyCompletion = true;
        }
        else if (System.TimeSpan.Zero >= rebuyRemainTime && rebuyLocalInfo.expiredTime != null && checkRebuyCompletion == true)
        {
            //나중에 timespan이 -가 될시, 재구입 시간이 갱신되지 않던 버그 수정을 위해 else ~ if문을 checkRebuyCompletion 조건을 추가해서 기간이 지나서 한번 들어오도록 만듬.
            SetRebuy();
            checkRebuyCompletion = false;
        }
    }

    /// <summary>
    /// Builds the purchase confirmation: a colored cost with its currency name, a colored item name
    /// for some categories, then optional notes for monthly rows, VIP-limited rows and real-money
    /// rows; the YES/NO box routes to OnMessageBoxCallback_Buy.
    /// </summary>
    private void ShowWarnning(DataShop data)
    {
        if (data == null) return;

        // GetShopCost already returns the store price, the VIP-tier price or the localized free
        // text, depending on the row.
        string shop_cost = GetShopCost(data);
        // The currency name is appended before the text is placed into the color format; for
        // example, cost "100" becomes 100 plus the localized cash name, wrapped by MSG_CASH_COLOR;
        // Dollar and unknown types stay bare.
        switch ((EGoodsType)data.GetCOST_TYPE())
        {
            case EGoodsType.Dollar:
                break;
            case EGoodsType.Cash:
                shop_cost += Localization.instance.Get("MSG_CASH");
                shop_cost = string.Format(Localization.instance.Get("MSG_CASH_COLOR"), shop_cost);
                break;
            case EGoodsType.Gold:
                shop_cost += Localization.instance.Get("MSG_GOLD");
                shop_cost = string.Format(Localization.instance.Get("MSG_GOLD_COLOR"), shop_cost);
                break;
            case EGoodsType.AllyPoint:
                shop_cost += Localization.instance.Get("MSG_ALLYPOINT");
                shop_cost = string.Format(Localization.instance.Get("MSG_ALLYPOINT_COLOR"), shop_cost);
                break;
            case EGoodsType.SkullRing:
                shop_cost += Localization.instance.Get("MSG_SKULLRING");
                shop_cost = string.Format(Localization.instance.Get("MSG_SKULLRING_COLOR"), shop_cost);
                break;
            case EGoodsType.Trophy:
                shop_cost += Localization.instance.Get("MSG_TROPHY");
                shop_cost = string.Format(Localization.instance.Get("MSG_TROPHY_COLOR"), shop_cost);
                break;
            case EGoodsType.Silver:
                shop_cost += Localization.instance.Get("MSG_SILVER");
                shop_cost = string.Format(Localization.instance.Get("MSG_SILVER_COLOR"), shop_cost);
                break;
            case EGoodsType.Gem:
                shop_cost += Localization.instance.Get("MSG_GEM");
                shop_cost = string.Format(Localization.instance.Get("MSG_GEM_COLOR"), shop_cost);
                break;
            default:
                break;
        }

        string shop_item = data.GetNAME();
        switch ((EShopCategory)data.GetCATEGORY())
        {
            case EShopCategory.Nation:
                break;
            case EShopCategory.Character:
                break;
            case EShopCategory.EquipItem:
                break;
            case EShopCategory.Stamina:
                shop_item = string.Format(Localization.instance.Get("MSG_STAMINA_COLOR"), shop_item);
                break;
            case EShopCategory.PStamina:
                shop_item = string.Format(Localization.instance.Get("MSG_PSTEMINA_COLOR"), shop_item);
                break;
            case EShopCategory.Gold:
                shop_item = string.Format(Localization.instance.Get("MSG_GOLD_COLOR"), shop_item);
                break;
            case EShopCategory.Cash:
                shop_item = string.Format(Localization.instance.Get("MSG_CASH_COLOR"), shop_item);
                break;
            default:
                break;
        }

        // The warning format receives the decorated cost as {0} and the decorated item name as
        // {1}.
        string showText = string.Format(Localization.instance.Get("MSG_SHOP_BUY_WARNNING"), shop_cost, shop_item);
        if (data.GetLIMITED_TYPE() == (uint)EShopLimitedType.Monthly)
        {
            showText += Localization.instance.Get("MSG_SHOP_BUY_WARNNING_MONTHLY");
        }
        
        // VIP-limited rows add how many were bought and how many remain; with a limit of 5 and 2
        // bought, the values passed are 2 and 3.
        if (data.GetLIMITED_TYPE() == (uint)EShopLimitedType.RebuyVip || data.GetLIMITED_TYPE() == (uint)EShopLimitedType.DailyRebuyVip)
        {
            int bought_count = Root.Instance.UserInfo.GetRebuyLocalInfo(data.GetID()).rebuyCount;
            int limit_count = GetShopLimitedCount(data);
            showText += "\n\n";
            showText += string.Format(Localization.instance.Get("MSG_SHOP_DAILY_REBUY_VIP_WARNNING"), bought_count, (limit_count - bought_count));
        }

        if (data.GetCOST_TYPE() == (uint)EGoodsType.USD_Real)
        {
            showText += string.Format("\n\n{0}", Localization.instance.Get("UI_LABEL_SHOPITEM_BUYXES_REFUND_POLICY"));
        }

        MessageBoxHelper.ShowMessageBox_TwoButton(
            Localization.instance.Get("ALERT"),
            showText,
            Localization.instance.Get("NO"),
            Localization.instance.Get("YES"),
            OnMessageBoxCallback_Buy);
    }

    /// <summary>
    /// Proceeds only for button index 1; it picks the server call from the `state` field rather
    /// than from the row's category, and each call sends the ID parsed from the GameObject name.
    /// </summary>
    private void OnMessageBoxCallback_Buy(int buttonIndex, string data)
    {
        if (buttonIndex == 1)
        {
            switch ((EShopCategory)state)
            {
                case EShopCategory.Nation:
                    NetworkManager.Instance.Call(OnNetworkCallback_BuyNation, "ShopService.buyNation", new object[] {
                        uint.Parse(this.name)
                    });
                    break;
                // The row's VALUE is parsed as an integer for the BuyGacha check; the purchase
                // call also sends 1 or 0 for whether the tutorial is complete.
                case EShopCategory.Character:
                    DataShop dataShop;
                    dic.TryGetValue(uint.Parse(this.name), out dataShop);
                    int characterID = int.Parse(dataShop.GetVALUE());
                    string completions = CompletionHelper.checkCompletion(ECompletionType.BuyGacha, "0", characterID);
                    string completions1 = CompletionHelper.checkCompletion(ECompletionType.BuffBonusCharacterGacha, "0", 1);
                    // Completion strings are joined with ";" and empty ones are skipped, so "A"
                    // and "B" give "A;B", while "" and "B" give "B".
                    if (completions1 != string.Empty)
                    {
                        if (completions != string.Empty)
                        {
                            completions += ";";
                        }
                        completions += completions1;
                    }
                    string completions2 = CompletionHelper.checkCompletion(ECompletionType.BuffCharacterGachaRatioUp, "0", 1);
                    if (completions2 != string.Empty)
                    {
                        if (completions != string.Empty)
                        {
                            completions += ";";
                        }
                        completions += completions2;
                    }
                    // The joined string is de-duplicated and added as the "checkCompletions"
                    // payload before the Call is made.
                    if (completions != string.Empty)
                    {
                        completions = CompletionHelper.Distinct(completions);
                        NetworkManager.Instance.AddPayload("checkCompletions", completions);
                    }
                    NetworkManager.Instance.Call(OnNetworkCallback_BuyCharacter, "ShopService.buyCharacter", new object[] {
                        uint.Parse(this.name), Root.Instance.UserInfo.isCompleteTutorial ? 1 : 0
                    });
                    break;
                // Same gacha completion check as characters, using the row's VALUE, without the
                // hot-time buff checks.
                case EShopCategory.EquipItem:
                    DataShop dataShop2;
                    dic.TryGetValue(uint.Parse(this.name), out dataShop2);
                    int characterID2 = int.Parse(dataShop2.GetVALUE());
                    string completions3 = CompletionHelper.checkCompletion(ECompletionType.BuyGacha, "0", characterID2);
                    if (completions3 != string.Empty)
                    {
                        completions3 = CompletionHelper.Distinct(completions3);
                        NetworkManager.Instance.AddPayload("checkCompletions", completions3);
                    }
                    NetworkManager.Instance.Call(OnNetworkCallback_BuyItem, "ShopService.buyItem", new object[] {
                        uint.Parse(this.name)
                    });
                    break;
                // Both stamina categories use the same service call; OnNetworkCallback_BuyStamina
                // tells them apart by the returned goodsType.
                case EShopCategory.Stamina:
                case EShopCategory.PStamina:
                    NetworkManager.Instance.Call(OnNetworkCallback_BuyStamina, "ShopService.buyStamina", new object[] {
                        uint.Parse(this.name)
                    });
                    break;
                case EShopCategory.Gold:
                    // The BuyGold completion is keyed by the GameObject name string instead of
                    // "0".
                    string completions4 = CompletionHelper.checkCompletion(ECompletionType.BuyGold, this.name, 1);
                    if (completions4 != string.Empty)
                    {
                        completions4 = CompletionHelper.Distinct(completions4);
                        NetworkManager.Instance.AddPayload("checkCompletions", completions4);
                    }
                    NetworkManager.Instance.Call(OnNetworkCallback_BuyGold, "ShopService.buyGold", new object[] {
                        uint.Parse(this.name)
                    });
                    break;
                case EShopCategory.Cash:
                    // Guest accounts get a warning whose button starts account binding, and no
                    // purchase is made for them.
                    if (GFSDKManager.Instance.CallGetAccountGuestOrNot())
                    {
                        MessageBoxHelper.ShowMessageBoxKey_TwoButton(
                            "ALERT",
                            "MSG_WARNING_NOT_BUY_XES_AS_A_GUEST",
                            "NO",
                            "YES",
                            OnMessageBoxCallback_BuyGeustWarning);
                        break;
                    }

                    // MyCard builds pay with MyCard coin straight away; other stores first call
                    // checkBuyCash, whose callback starts the store purchase.
                    if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
                    {
                        BuyCashMycard();
                    }
                    else
                    {
                        NetworkManager.Instance.Call(OnNetworkCallback_CheckBuyCash, "ShopService.checkBuyCash", new object[] {
                            uint.Parse(this.name)
                        });
                    }
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// Collects the purchase-related completions, joined with ";", de-duplicated and sent as the
    /// "checkCompletions" payload, then buys cash with MyCard coin through the server.
    /// </summary>
    public void BuyCashMycard()
    {
        string completions3 = CompletionHelper.checkCompletion(ECompletionType.PurchaseAdd, "0", 1);
        string completions4 = CompletionHelper.checkCompletion(ECompletionType.PurchaseFirst, "0", 1);
        if (completions4 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions4;
        }

        DataShop dataShop;
        dic.TryGetValue(uint.Parse(this.name), out dataShop);
        
        int vip = dataShop.GetVIP_POINT();
        // The VIP checks use the level reached after this purchase, computed from the current VIP
        // exp plus the row's VIP_POINT; for example, 900 exp plus 200 points gives the level for
        // 1100 exp.
        int levelAfter = GameHelper.CalculateLevel((uint)EBalanceType.VIPLevel, Root.Instance.UserInfo.VipExp + vip);
        string completions5 = CompletionHelper.checkCompletion(ECompletionType.VipLevelBenefit, levelAfter.ToString(), 1);
        if (completions5 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions5;
        }
        string completions6 = CompletionHelper.checkCompletion(ECompletionType.VipLevelAchieve, levelAfter.ToString(), 1);
        if (completions6 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions6;
        }
        string completions7 = CompletionHelper.checkCompletion(ECompletionType.BuffPurchaseAdd, "0", 1);
        if (completions7 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions7;
        }
        string completions8 = CompletionHelper.checkCompletion(ECompletionType.BuffPurchaseAddItem, "0", 1);
        if (completions8 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions8;
        }
        string completions9 = CompletionHelper.checkCompletion(ECompletionType.PurchaseAddItem, "0", 1);
        if (completions9 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions9;
        }
        if (completions3 != string.Empty)
        {
            completions3 = CompletionHelper.Distinct(completions3);
            NetworkManager.Instance.AddPayload("checkCompletions", completions3);
        }

        NetworkManager.Instance.Call(OnNetworkCallback_BuyCashByMyCardCoin, "ShopService.buyCashByMyCardCoin",new object[] {
                        uint.Parse(this.name)
                    });
    }

    /// <summary>
    /// Same completion collection as BuyCashMycard, plus the BuffAddTermBuyMonthly check, and it
    /// sends the caller's store purchase data to buyCash.
    /// </summary>
    public void BuyCash(string purchaseData)
    {
        string completions3 = CompletionHelper.checkCompletion(ECompletionType.PurchaseAdd, "0", 1);
        string completions4 = CompletionHelper.checkCompletion(ECompletionType.PurchaseFirst, "0", 1);
        if (completions4 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions4;
        }

        DataShop dataShop;
        dic.TryGetValue(uint.Parse(this.name), out dataShop);
        int vip = dataShop.GetVIP_POINT();
        int levelAfter = GameHelper.CalculateLevel((uint)EBalanceType.VIPLevel, Root.Instance.UserInfo.VipExp + vip);
        string completions5 = CompletionHelper.checkCompletion(ECompletionType.VipLevelBenefit, levelAfter.ToString(), 1);
        if (completions5 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions5;
        }
        string completions6 = CompletionHelper.checkCompletion(ECompletionType.VipLevelAchieve, levelAfter.ToString(), 1);
        if (completions6 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions6;
        }
        string completions7 = CompletionHelper.checkCompletion(ECompletionType.BuffPurchaseAdd, "0", 1);
        if (completions7 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions7;
        }
        string completions8 = CompletionHelper.checkCompletion(ECompletionType.BuffPurchaseAddItem, "0", 1);
        if (completions8 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions8;
        }
        string completions9 = CompletionHelper.checkCompletion(ECompletionType.PurchaseAddItem, "0", 1);
        if (completions9 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions9;
        }
        string completions10 = CompletionHelper.checkCompletion(ECompletionType.BuffAddTermBuyMonthly, "0", 1);
        if (completions10 != string.Empty)
        {
            if (completions3 != string.Empty)
            {
                completions3 += ";";
            }
            completions3 += completions10;
        }
        if (completions3 != string.Empty)
        {
            completions3 = CompletionHelper.Distinct(completions3);
            NetworkManager.Instance.AddPayload("checkCompletions", completions3);
        }

        // The cost string sent is whatever GetShopCost gives for the current store and country,
        // including the localized free text for a zero price.
        string tempCost = GetShopCost(dataShop);
        Debug.Log("Use Cost : " + tempCost);

        NetworkManager.Instance.Call(OnNetworkCallback_BuyCash, "ShopService.buyCash", new object[] {
                        uint.Parse(this.name), purchaseData, tempCost
                    });
    }

    /// <summary>
    /// data carries the LIMITED_COUNT enum ID passed in by OnClickBuy; button index 1 opens the
    /// benefit view for the next VIP level that raises that balance, and -1 means none exists.
    /// </summary>
    private void OnMessageBoxCallback_ShowVip(int buttonIndex, string data)
    {
        if (buttonIndex == 1)
        {
            DataBalance balance = DataBalance.GetByEnumID(data);
            int nextVipLevel = GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, balance);
            if (nextVipLevel >= 0)
            {
                GameHelper.ShowVipBenefit(GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, balance));
            }
            else
            {
                Debug.LogError("OnMessageBoxCallback_ShowVip nextVIPLevel == -1");
            }
        }
    }
    /// <summary>
    /// Records this item in UIShop.selectedItem before anything else; package items go to their own
    /// popup, and the other checks run in order: sellout, free-with-no-cooldown, balance, then
    /// confirm or buy directly.
    /// </summary>
    private void OnClickBuy(GameObject go)
    {
        UIShop.selectedItem = this;
        if (state == (uint)EShopCategory.PackageItem)
        {
            bool showPackage = Root.Instance.IsShowPackageItem(uint.Parse(this.gameObject.name));
            if (showPackage == true)
            {
                Root.Instance.CommonUIManager.OnShowPackagePopup(uint.Parse(this.gameObject.name));
            }
            else
            {
                MessageBoxHelper.ShowMessageBoxKey_OneButton(
                        "ALERT",
                        "MSG_CANNOT_PURCHASED",
                        "CONFIRM",
                        null);
            }
            return;
        }
        clickDelay.SetActive(true);
        string temp = string.Empty;
        EShopLimitedType limitedType;
        DataShop shopDesc;

        if (dic.TryGetValue(uint.Parse(base.name), out shopDesc))
        {
            limitedType = (EShopLimitedType)shopDesc.GetLIMITED_TYPE();
            // A sold-out row whose LIMITED_COUNT resolves to a balance row offers the VIP view
            // when a higher VIP level gives more, and otherwise says it can't be bought; a row
            // without one gets the already-sold message.
            if (checkRebuyState == RebuyState.Sellout)
            {
                string limited_type = shopDesc.GetLIMITED_COUNT();

                DataBalance balance = DataBalance.GetByEnumID(limited_type);
                if (balance != null)
                {
                    int nextVipLevel = GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, balance);
                    if (nextVipLevel >= 0)
                    {
                        MessageBoxHelper.ShowMessageBoxKey_TwoButton(
                            "ALERT",
                            string.Format(Localization.instance.Get("ERROR_GAME_NOTENOUGH_VIPLEVEL"), GameHelper.GetNextVIPBenefitLevel(Root.Instance.UserInfo.VipLevel, balance)).ToString(),
                            "NO",
                            "SHOW_VIP", OnMessageBoxCallback_ShowVip, limited_type);
                    }
                    else
                    {
                        MessageBoxHelper.ShowMessageBoxKey_OneButton(
                            "ALERT",
                            "MSG_CANNOT_PURCHASED",
                            "CONFIRM",
                            null);
                    }
                }

                else
                {
                    MessageBoxHelper.ShowMessageBoxKey_OneButton
                    (
                        "CONFIRM",
                        "ERROR_GAME_SOLDITEM_ALREADY",
                        "CONFIRM",
                        null);
                }
                return;
            }
            // Free types in the Normal state skip the confirmation and call the buy callback
            // directly, with index 1.
            if (((limitedType == EShopLimitedType.FreeRebuy && checkRebuyState == RebuyState.Normal)
                || (limitedType == EShopLimitedType.DailyFreeRebuy && checkRebuyState == RebuyState.Normal)))
            {
                OnMessageBoxCallback_Buy(1, string.Empty);
                return;
            }

            // The displayed cost is parsed and compared with the matching wallet: cash, ally
            // points, or MyCard coin when a real-money row is bought in a MyCard build.
            if (shopDesc.GetCOST_TYPE() == (uint)EGoodsType.Cash)
            {
                if (int.Parse(GetShopCost(shopDesc)) > Root.Instance.UserInfo.Cash)
                {
                    MessageBoxHelper.ShowMessageBoxKey_OneButton
                    (
                        "CONFIRM",
                        "ERROR_GAME_NOTENOUGH_CASH",
                        "CONFIRM",
                        null);
                    return;
                }
            }
            else if (shopDesc.GetCOST_TYPE() == (uint)EGoodsType.AllyPoint)
            {
                if (int.Parse(GetShopCost(shopDesc)) > Root.Instance.UserInfo.AllyPoint)
                {
                    MessageBoxHelper.ShowMessageBoxKey_OneButton
                    (
                        "CONFIRM",
                        "ERROR_GAME_NOTENOUGH_ALLYPOINT",
                        "CONFIRM",
                        null);
                    return;
                }
            }
            else if (shopDesc.GetCOST_TYPE() == (uint)EGoodsType.USD_Real)
            {
                if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
                {
                    if (int.Parse(GetShopCost(shopDesc)) > Root.Instance.UserInfo.MyCardCoin)
                    {
                        MessageBoxHelper.ShowMessageBoxKey_OneButton
                        (
                            "CONFIRM",
                            "ERROR_GAME_NOTENOUGH_MY_CARD_COIN",
                            "CONFIRM",
                            null);
                        return;
                    }
                }
            }
        }

        int intBuff;
        // A numeric COST of "0" buys without confirmation, any other number asks first, and a
        // non-numeric COST always goes through the warning.
        if (int.TryParse(shopDesc.GetCOST(), out intBuff))
        {
            if (int.Parse(shopDesc.GetCOST()) != 0)
            {
                ShowWarnning(shopDesc);
            }
            else
            {
                OnMessageBoxCallback_Buy(1, string.Empty);
            }
        }
        else
        {
            ShowWarnning(shopDesc);
        }
        
    }
    /// <summary>
    /// Returns the price text shown for a row: the VIP-tier price, unit cost times VALUE, the
    /// store-specific real-money price, or the raw COST, with a numeric zero replaced by the
    /// localized free text.
    /// </summary>
    public string GetShopCost(DataShop data)
    {
        string buff = string.Empty;

        RebuyInfo rebuyLocalInfo = Root.Instance.UserInfo.GetRebuyLocalInfo(data.GetID());
        int rebuyCount = rebuyLocalInfo.rebuyCount;

        if (data.GetLIMITED_TYPE() == (uint)EShopLimitedType.RebuyVip || data.GetLIMITED_TYPE() == (uint)EShopLimitedType.DailyRebuyVip)
        {
            Dictionary<uint, DataBalance> dic_balance = DataBalance.GetDicDataBalance();
            DataBalance balance_desc;//ID (ex. DailyGemGacha)
            if (dic_balance.TryGetValue(DataBalance.GetIDByEnumID(data.GetCOST()), out balance_desc))
            {
                // The tier index is the purchase count clamped to the last level; with 4 levels, a
                // count of 1 uses index 1 and a count of 6 uses index 3.
                int params_level = balance_desc.GetLEVELCount() <= rebuyCount ? balance_desc.GetLEVELCount()-1 : rebuyCount;
                int quantity = balance_desc.GetLEVEL(params_level);
                buff = quantity.ToString();
            }
        }
        else if (data.GetCATEGORY() == (uint)EShopCategory.Character || data.GetCATEGORY() == (uint)EShopCategory.EquipItem
            || data.GetCATEGORY() == (uint)EShopCategory.Stamina || data.GetCATEGORY() == (uint)EShopCategory.PStamina)
        {
            int temp = 0;
            // When either COST or VALUE doesn't parse as an integer, the result stays an empty
            // string.
            if (int.TryParse(data.GetCOST(), out temp))
            {
                int temp2 = 0;
                if (int.TryParse(data.GetVALUE(), out temp2))
                {
                    // For character, equipment and stamina entries, the shown cost is the unit COST
                    // times VALUE. Example: a cost of 100 and a value of 10 gives 1000.
                    buff = (temp * temp2).ToString();
                }
            }
        }
        else if (data.GetCOST_TYPE() == (uint)EGoodsType.USD_Real)
        {
            if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay)
            {
                // ANDROID_COST holds ';'-separated prices by position: index 0 for "kr", index 1
                // for "tw" and index 2 for any other country code, compared in lower case.
                string[] price = data.GetANDROID_COST().Split(';');
                string countryCode = Root.Instance.UserInfo.CountryCode.ToLower();
                switch (countryCode)
                {
                    case "kr":
                        buff = price[0];
                        break;
                    case "tw":
                        buff = price[1];
                        break;
                    default:
                        buff = price[2];
                        break;
                }
            }
            else if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
            {
                int price = data.GetMY_CARD_COST();
                buff = price.ToString();
            }
            else if (Root.Instance.buildSettings.storeType != 0)
            {
                buff = data.GetCOST();
            }
        }
        else
        {
            buff = data.GetCOST();
        }

        int tempint;
        // Only a numeric zero becomes the free text; an empty or non-numeric price is returned as
        // it is.
        if (int.TryParse(buff, out tempint) && tempint == 0)
        {
            buff = Localization.instance.Get("UI_LABEL_SHOP_ITEM_FREE");
        }
        return buff;
    }
    /// <summary>
    /// VIP-limited rows read the limit from their balance row at the user's current VIP level,
    /// giving 0 when that row is missing; other rows parse LIMITED_COUNT as an integer.
    /// </summary>
    public static int GetShopLimitedCount(DataShop data)
    {
        int buff = 0;

        if (data.GetLIMITED_TYPE() == (uint)EShopLimitedType.RebuyVip || data.GetLIMITED_TYPE() == (uint)EShopLimitedType.DailyRebuyVip)
        {
            Dictionary<uint, DataBalance> dic_balance = DataBalance.GetDicDataBalance();
            DataBalance balance_desc;
            if (dic_balance.TryGetValue(DataBalance.GetIDByEnumID(data.GetLIMITED_COUNT()), out balance_desc))
            {
                buff = balance_desc.GetLEVEL(Root.Instance.UserInfo.VipLevel);
            }
        }
        else
        {
            buff = int.Parse(data.GetLIMITED_COUNT());
        }

        return buff;
    }
    /// <summary>
    /// Server numbers come back boxed as long, so each is unboxed to long and then narrowed;
    /// unboxing straight to int would throw InvalidCastException.
    /// </summary>
    private void OnNetworkCallback_BuyNation(Hashtable result)
    {
        int nations = (int) (long) result["nations"];
        int nation = (int) (long) result["nation"];
        int cash = (int) (long) result["cash"];

        ArrayList characterKeys = (ArrayList) result["characterKeys"];
        int counter = 0;
        foreach (string characterKey in characterKeys)
        {
            // Post-increment gives the first key index 0, the second index 1, and so on, when
            // choosing each default character for the nation.
            uint characterId = GameHelper.GetDefaultCharacterIDByNation(nation, counter++);
            CharInfo newChar = Root.Instance.UserInfo.AddNewCharInfo(uint.Parse(characterKey), characterId);
        }

        Root.Instance.UserInfo.SetCash(cash);
        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
        btnBuy.gameObject.SetActive(false);

        Root.Instance.UserInfo.Nations = nations;
        MessageBoxHelper.ShowMessageBox_OneButton(
            Localization.instance.Get("ALERT"),
            Localization.instance.Get("MSG_BUY_NATION"), 
            Localization.instance.Get("CONFIRM"),
            null);

        // ResetRebuyInfoLocal reads the state from before this purchase; SetRebuy then sees the
        // new expiry and switches to RebuyDelay when a period is set.
        Root.Instance.UserInfo.SetRebuyLocalInfo(uint.Parse(this.gameObject.name), ResetRebuyInfoLocal());
        SetRebuy();
    }

    private void OnNetworkCallback_BuyCharacter(Hashtable result)
    {
        // Keys and IDs are comma-separated lists paired by position; the loop runs over the key
        // count and reads the ID at the same index.
        string[] characterKeys = ((string)result["characterKeys"]).Split(',');
        string[] characterIDs = ((string)result["characterIDs"]).Split(',');

        int costType = (int)(long)result["costType"];
        int resultGoods = (int)(long)result["resultGoods"];
        Root.Instance.UserInfo.SetGoods(costType, resultGoods);

        List<CharInfo> charList = new List<CharInfo>();

        for (int i = 0; i < characterKeys.Length; i++)
        {
            charList.Add(Root.Instance.UserInfo.AddNewCharInfo(uint.Parse(characterKeys[i]), uint.Parse(characterIDs[i])));                          /* characterKey*/
        }

        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<List<CharInfo>, bool>.Broadcast("OnSummonNewCharacter", charList, false, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("OnCharacterEnchantInit", MessengerMode.DONT_REQUIRE_LISTENER);

        Root.Instance.UserInfo.SetRebuyLocalInfo(uint.Parse(this.gameObject.name), ResetRebuyInfoLocal());
        SetRebuy();

        //local push on
        if (SettingPrefs.Instance.LocalPushAlarm)
        {
            LocalPush.GetInstance().CharGachaNormalPushOn();
            LocalPush.GetInstance().CharGachaAdvancedPushOn();
        }

        //Complation
        string completions = CompletionHelper.checkCompletion(ECompletionType.CollectCharacter, result["characterIDs"].ToString());
        CompletionHelper.Send(completions);
    }

    private void OnNetworkCallback_BuyItem(Hashtable result)
    {
        int costType = (int)(long)result["costType"];
        int resultGoods = (int)(long)result["resultGoods"];
        Root.Instance.UserInfo.SetGoods(costType, resultGoods);

        int count = 0;
        string itemIDs = string.Empty;
        // Items are ';'-separated records of the form key,id,count,fourth-field; the ID's goods
        // type picks equipment or material, and records of any other type are skipped.
        string[] items = ((string)result["items"]).Split(';');
        List<InvenItem> invenItemList = new List<InvenItem>();
        for (int i = 0; i < items.Length; i++)
        {
            string[] item = items[i].Split(',');

            if (GameHelper.GetGoodsTypeByID(uint.Parse(item[1])) == EGoodsType.Equipment)
            {
                invenItemList.Add(new EquipItem(uint.Parse(item[0]), uint.Parse(item[1]), int.Parse(item[2])));

                Root.Instance.UserInfo.UpsertEquipItem(uint.Parse(item[0]),                            /* itemKey*/
                         uint.Parse(item[1]),                           /* itemId*/
                         int.Parse(item[3]));

                if (itemIDs != string.Empty)
                {
                    itemIDs += ",";
                }
                itemIDs += uint.Parse(item[1]);

                // Counts from both item kinds are summed for the CollectItem completion; for
                // example, records with counts 2 and 1 give 3.
                count += int.Parse(item[2]);
            }
            else if (GameHelper.GetGoodsTypeByID(uint.Parse(item[1])) == EGoodsType.Material)
            {
                invenItemList.Add(new MaterialItem(uint.Parse(item[0]), uint.Parse(item[1]), int.Parse(item[2])));

                Root.Instance.UserInfo.UpsertMaterialItem(uint.Parse(item[0]),                            /* itemKey*/
                     uint.Parse(item[1]),                           /* itemId*/
                     int.Parse(item[3]));

                count += int.Parse(item[2]);
            }
        }

        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger<List<InvenItem>, bool>.Broadcast("OnSummonNewItem", invenItemList, false, MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("OnBuildInventoryAll", MessengerMode.DONT_REQUIRE_LISTENER);

        Root.Instance.UserInfo.SetRebuyLocalInfo(uint.Parse(this.gameObject.name), ResetRebuyInfoLocal());
        SetRebuy();
        //local push on
        if (SettingPrefs.Instance.LocalPushAlarm)
        {
            LocalPush.GetInstance().ItemGachaNormalPushOn();
            LocalPush.GetInstance().ItemGachaAdvancedPushOn();
        }

        //Complation
        string completions = CompletionHelper.checkCompletion(ECompletionType.CollectItem, "0", count);
        CompletionHelper.Send(completions);
    }
    private void OnNetworkCallback_BuyStamina(Hashtable result)
    {
        // "stamina" is the new total; each message shows the gain as the new total minus the
        // current value, so it is computed before the recharge call updates that value.
        int stamina = (int)(long)result["stamina"];
        int cost_goodstype = (int)(long)result["goodsType"];
        int costType = (int)(long)result["costGoodsType"];
        Root.Instance.UserInfo.SetGoods(costType, (int)(long)result["cash"]);
        string echo = string.Empty;

        if (cost_goodstype == (int)EGoodsType.Stamina)
        {
            // For example, a current stamina of 20 and a returned total of 50 report 30.
            echo = string.Format(Localization.instance.Get("MSG_SHOP_BUY_STAMINA_SUCCEEDED"), stamina - Root.Instance.UserInfo.Stamina);
            Root.Instance.UserInfo.RechargeStaminaByPresent(stamina);
        }
        else if (cost_goodstype == (int)EGoodsType.Power)
        {
            echo = string.Format(Localization.instance.Get("MSG_SHOP_BUY_PSTAMINA_SUCCEEDED"), stamina - Root.Instance.UserInfo.PStamina);
            Root.Instance.UserInfo.RechargePStaminaByPresent(stamina);
        }
        MessageBoxHelper.ShowMessageBoxKey_OneButton(
                    "CONFIRM",
                    echo,
                    "CONFIRM",
                    null);
        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

        Root.Instance.UserInfo.SetRebuyLocalInfo(uint.Parse(this.gameObject.name), ResetRebuyInfoLocal());
        SetRebuy();
    }
    private void OnNetworkCallback_BuyGold(Hashtable result)
    {
        int gold = (int)(long)result["gold"];
        int cash = (int)(long)result["cash"];
        // The gained amount is taken before SetGoldAndCash runs; with 1000 gold before and 1500
        // returned, the message shows 500.
        string echo = string.Format(Localization.instance.Get("MSG_SHOP_BUY_GOLD_SUCCEEDED"), gold - Root.Instance.UserInfo.Gold);

        Root.Instance.UserInfo.SetGoldAndCash(gold, cash);

        MessageBoxHelper.ShowMessageBoxKey_OneButton(
                    "CONFIRM",
                    echo,
                    "CONFIRM",
                    null);
        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

        Root.Instance.UserInfo.SetRebuyLocalInfo(uint.Parse(this.gameObject.name), ResetRebuyInfoLocal());
        SetRebuy();

        //local push on
        if (SettingPrefs.Instance.LocalPushAlarm)
        {
            LocalPush.GetInstance().FreeGoldPushOn();
        }

        Messenger.Broadcast("SetNavigation", MessengerMode.DONT_REQUIRE_LISTENER);
    }
    /// <summary>
    /// Shows the loading overlay, then on Android starts the Google Play purchase with the row's
    /// store key; MyCard builds do nothing here, and other cases log and hide the overlay.
    /// </summary>
    private void OnNetworkCallback_CheckBuyCash(Hashtable result)
    {
        Root.Instance.CommonUIManager.ShowServerLoding();
        if (Application.platform == RuntimePlatform.Android)
        {
            DataShop shopDesc;
            dic.TryGetValue(uint.Parse(base.name), out shopDesc);

            if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay
                && shopDesc.GetGOOGLE_STORE_KEY() != null)
            {
                GFSDKManager.Instance.Buy(shopDesc.GetGOOGLE_STORE_KEY());
            }
            else if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
            {
            }
            else
            {
                Debug.LogError("STORE_KEY is null!!");
                Root.Instance.CommonUIManager.HideServerLoading();
            }
        }
    }

    private void OnNetworkCallback_BuyCash(Hashtable result)
    {
        // The message shows the purchased amount without bonuses: with old cash 100, new cash 1250
        // and bonuses of 100 and 50, it reports 1000, followed by one line per bonus.
        int cash = (int) (long) result["cash"];
        int vipExp = ((int) (long) result["vipExp"]);
        string echo = string.Empty;
        string echo2 = string.Empty;
        int totalBonus = 0;
        ArrayList bonuses = (ArrayList)result["bonus"];
        if (bonuses.Count != 0)
        {
            for (int i = 0; i < bonuses.Count; i++)
            {
                Hashtable bonus = (Hashtable)bonuses[i];
                int type = int.Parse(bonus["type"].ToString());
                int addBonus = int.Parse(bonus["addBonus"].ToString());
                echo2 += "\n";
                echo2 += string.Format(Localization.instance.Get("MSG_SHOP_BUY_BONUS"), Localization.instance.Get(((ECompletionType)type).ToString()), Localization.instance.Get(EGoodsType.Cash.ToString()), addBonus);
                totalBonus += addBonus;
            }
        }
        echo = string.Format(Localization.instance.Get("MSG_SHOP_BUY_CASH_SUCCEEDED"), cash - Root.Instance.UserInfo.Cash - totalBonus);
        echo += echo2;

        Root.Instance.UserInfo.SetCash(cash);
        // The VIP level is read before VipExp is written, and it is passed to the message box
        // callback, which shows the level-up dialog once it is closed.
        int levelBefore = Root.Instance.UserInfo.VipLevel;
        Root.Instance.UserInfo.VipExp = vipExp;

        MessageBoxHelper.ShowMessageBoxKey_OneButton
        (
            "CONFIRM",
            echo,
            "CONFIRM",
            OnMessageBoxCallback_CheckVIPLevelUp,
            levelBefore.ToString());
        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("SetVIPSlider", MessengerMode.DONT_REQUIRE_LISTENER); //값 셋팅만 하면 굳이 다른 클래스도 갱신시킬 필요없지만 일단.

        Root.Instance.UserInfo.SetRebuyLocalInfo(uint.Parse(this.gameObject.name), ResetRebuyInfoLocal());
        // Broadcast instead of a direct call, so every enabled shop item, this one included,
        // redraws its rebuy state.
        Messenger.Broadcast("SetRebuy", MessengerMode.DONT_REQUIRE_LISTENER);
        DataShop shopData = null;
        dic.TryGetValue(uint.Parse(this.name), out shopData);

        // The charge is recorded with this row and its cost text, and monthly rows also send the
        // monthly service event.
        if (shopData != null)
        {
            //no usd / total sales로 넘기는 것으로 수정
            GFSDKManager.Instance.recordCharge(shopData, GetShopCost(shopData));
            //월비정액제구입시에 인기도 추가함
            if (shopData.GetLIMITED_TYPE() == (uint)EShopLimitedType.Monthly)
            {
                GFSDKManager.Instance.SendEvent(GF_EVENT_TYPE.monthlyService);
            }
        }
    }

    private void OnNetworkCallback_BuyCashByMyCardCoin(Hashtable result)
    {
        // Same flow as OnNetworkCallback_BuyCash, plus storing the returned MyCard coin balance
        // and broadcasting its refresh; no charge is recorded here.
        int cash = (int)(long)result["cash"];
        int vipExp = ((int)(long)result["vipExp"]);
        int myCardCoin = (int)(long)result["myCardCoin"];
        string echo = string.Empty;
        string echo2 = string.Empty;
        int totalBonus = 0;
        ArrayList bonuses = (ArrayList)result["bonus"];
        if (bonuses.Count != 0)
        {
            for (int i = 0; i < bonuses.Count; i++)
            {
                Hashtable bonus = (Hashtable)bonuses[i];
                int type = int.Parse(bonus["type"].ToString());
                int addBonus = int.Parse(bonus["addBonus"].ToString());
                echo2 += "\n";
                echo2 += string.Format(Localization.instance.Get("MSG_SHOP_BUY_BONUS"), Localization.instance.Get(((ECompletionType)type).ToString()), Localization.instance.Get(EGoodsType.Cash.ToString()), addBonus);
                totalBonus += addBonus;
            }
        }
        echo = string.Format(Localization.instance.Get("MSG_SHOP_BUY_CASH_SUCCEEDED"), cash - Root.Instance.UserInfo.Cash - totalBonus);
        echo += echo2;

        Root.Instance.UserInfo.SetCash(cash);
        Root.Instance.UserInfo.SetMyCardCoin(myCardCoin);
        int levelBefore = Root.Instance.UserInfo.VipLevel;
        Root.Instance.UserInfo.VipExp = vipExp;

        MessageBoxHelper.ShowMessageBoxKey_OneButton
        (
            "CONFIRM",
            echo,
            "CONFIRM",
            OnMessageBoxCallback_CheckVIPLevelUp,
            levelBefore.ToString());
        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("SetVIPSlider", MessengerMode.DONT_REQUIRE_LISTENER); //값 셋팅만 하면 굳이 다른 클래스도 갱신시킬 필요없지만 일단.

        Root.Instance.UserInfo.SetRebuyLocalInfo(uint.Parse(this.gameObject.name), ResetRebuyInfoLocal());
        Messenger.Broadcast("SetRebuy", MessengerMode.DONT_REQUIRE_LISTENER);

        Messenger.Broadcast("RefreshMyCardCoin", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// 게스트로그인시 충전하기전 경고창 버튼
    /// </summary>
    private void OnMessageBoxCallback_BuyGeustWarning(int buttonIndex, string data)
    {
        // Button index 1 starts account binding; any other index only closes the warning.
        if (buttonIndex == 1)
        {
            GFSDKManager.Instance.CallBinding();            
        }
    }
    private void OnMessageBoxCallback_CheckVIPLevelUp(int buttonIndex, string data)
    {
        // data is the VIP level from before the purchase, as a string; the level-up dialog runs
        // from that level to the current one only if the level rose, whichever button closed the
        // box.
        if (Root.Instance.UserInfo.VipLevel > int.Parse(data))
        {
            Messenger<UILevelUpDialog.ELevelUp, int, int>.Broadcast("OnShowLevelUp",
                                                                    UILevelUpDialog.ELevelUp.Vip,
                                                                    int.Parse(data),
                                                                    Root.Instance.UserInfo.VipLevel);
            Messenger.Broadcast("RefreshInfo", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

}
