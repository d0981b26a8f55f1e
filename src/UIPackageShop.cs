/*
 * Runs a popup that sells the items of one package shop. Setting ID loads that shop's data, keeps
 * only the items that have a key for the current Android store, and marks the UI as changed. The
 * state coroutines then load the background, fill the title, rebuy panel and one slot per item,
 * and wait in Idle. A slot click asks for confirmation, stores selectedItemID and asks the server
 * checkBuyPackage. Then either the store purchase runs, and OnCompletePay calls BuyPackage when
 * the key matches, or with StoreType.MyCard BuyPackage runs at once. The server reply updates VIP
 * and package state and closes the popup; selectedItemID is the state these callbacks share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIPackageShop : FSM<UIPackageShop.State>
{
    /// <summary>
    /// Each value has an OnState_ coroutine below, which moves on with ChangeState and then waits
    /// for the change to take effect.
    /// </summary>
    public enum State
    {
        DownloadBackground,

        Initialize,
        Idle,
    }

    /// <summary>
    /// Shop item ID chosen in the confirm dialog. It is read later by the check, pay and buy
    /// callbacks, so it must stay the same until the server reply arrives.
    /// </summary>
    uint selectedItemID = 0;
    /// <summary>
    /// Children of the Grid under the active item-count panel, rebuilt in Initialize and indexed in
    /// step with items.
    /// </summary>
    List<GameObject> slots = new List<GameObject>();

    DataPackageShop data = null;
    public List<DataShop> packageData = new List<DataShop>();
    /// <summary>
    /// Set when ID changes and cleared at the end of Initialize. DownloadBackground reloads the
    /// background and rebuilds the UI only while it is true.
    /// </summary>
    private bool isChanged = false;
    private uint packageShopID = 0;
    /// <summary>
    /// Write-only. Setting the same ID again does nothing, so nothing is rebuilt. For an unknown
    /// ID, data becomes null and items keep their previous contents; DownloadBackground then logs
    /// the ID and hides the popup.
    /// </summary>
    public uint ID
    {
        set
        {
            if (packageShopID != value)
            {
                // 데이터 갱신
                data = DataPackageShop.GetByID(value);
                if (data != null)
                {
                    Debug.Log("items" + data.GetITEMS());
                    // ITEMS holds item enum IDs separated by ';'. For example "A;B;C" gives three
                    // IDs, and only those with a key for the current store are kept.
                    items = GetPlatformItems(data.GetITEMS().Split(';'));
                }
                packageShopID = value;
                isChanged = true;
            }
        }
    }

    public XSUIState stateItemCount;
    public XSUIState stateRebuyType;

    public UILabel labelTitle;
    public UILabel labelDesc;
    public DownloadTexture downTex;

    public GameObject loading;
    private bool showPopupCheck = true;
    /// <summary>
    /// Enum IDs of the shown items after platform filtering. Their count picks the item-count panel
    /// and fills the background URL.
    /// </summary>
    List<string> items = new List<string>();

    void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so only an active popup reacts to pay
        // results.
        Messenger<string, string, bool>.AddListener("OnCompletePay", OnCompletePay);
        Messenger<string>.AddListener("OnFailedPay", OnFailedPay);
        StartFSM();

        // Unticks the close checkbox each time the popup opens, so a tick from an earlier visit
        // does not carry over.
        UICheckbox checkbox = transform.FindChild("Func").FindChild("btnClose").GetComponent<UICheckbox>();
        if (checkbox != null)
        {
            if (checkbox.isChecked == true)
            {
                checkbox.isChecked = false;
            }
        }
    }

    void OnDisable()
    {
        EndFSM();
        Messenger<string, string, bool>.RemoveListener("OnCompletePay", OnCompletePay);
        Messenger<string>.RemoveListener("OnFailedPay", OnFailedPay);
    }

    /// <summary>
    /// Looks up each name under this object and shows or hides it; names that are not found are
    /// skipped.
    /// </summary>
    private void ActiveObjects(string[] names, bool active)
    {
        for (int i = 0, imax = names.Length; i < imax; ++i)
        {
            GameObject go = GetControlGameObject(names[i], this.gameObject);
            if (go != null)
                go.SetActive(active);
        }
    }

    /// <summary>
    /// When the ID has not changed, the existing UI is kept and the state goes straight to Idle.
    /// </summary>
    IEnumerator OnState_DownloadBackground()
    {
        if (data != null)
        {
            if (isChanged == true)
            {
                // Hides the info and item panels while the new background loads, so content from
                // the previous package is not shown with it.
                ActiveObjects(new string[]
            {
               "Info", "RebuyType", "ItemCount"
            }, false);

                loading.SetActive(true);
                // BACKGRUOND_URL is a format string whose {0} gets the item count; for example,
                // three items insert "3".
                downTex.url = string.Format(data.GetBACKGRUOND_URL(), items.Count.ToString());
                Debug.Log("[UIPackageShop] url = " + downTex.url);
                // When the texture object is already active, its loaded flag is reset and its
                // download coroutine is started here; otherwise the object is only activated.
                if (downTex.gameObject.activeSelf == true)
                {
                    downTex.isLoadedTexture = false;
                    StartCoroutine(downTex.DownloadURLTexture());
                }
                else
                {
                    downTex.gameObject.SetActive(true);
                }

                // Polls once per frame until isLoadedTexture is set; the loading indicator stays
                // on until then.
                while (downTex.isLoadedTexture == false)
                    yield return null;

                loading.SetActive(false);
                ChangeState(State.Initialize);
            }
            else
            {
                ChangeState(State.Idle);
            }
        }
        else
        {
            Debug.LogError("Not Exist PackageShop ID : " + packageShopID);
            // Stops the state machine before hiding, so no further state runs for the missing
            // data.
            EndFSM();
            gameObject.SetActive(false);
        }

        // Each state coroutine ends by waiting here until ChangeState has moved the machine on.
        while (IsNotChangedState)
            yield return null;
    }

    IEnumerator OnState_Initialize()
    {
        ActiveObjects(new string[]
        {
            "Info", "RebuyType", "ItemCount"
        }, true);

        labelTitle.text = data.GetNAME();
        this.labelDesc.text = data.GetDESC();

        // REBUY_TYPE is cast to EPackageShopRebuyType, and its name picks the matching child of
        // stateRebuyType, whose Label then shows REBUY_DESC.
        EPackageShopRebuyType type = (EPackageShopRebuyType)data.GetREBUY_TYPE();
        GameObject child = stateRebuyType.SetActive(type.ToString());
        UILabel labelDesc = GetControlComponent<UILabel>("Label", child);
        if (labelDesc != null)
            labelDesc.text = data.GetREBUY_DESC();

        // Cleared before refilling, so slots from the panel of a previous package are not kept.
        slots.Clear();
        // The item-count panel is chosen by the count as text; two items, for example, activate
        // the state keyed "2". Its Grid children become slots in sibling order.
        child = stateItemCount.SetActive(items.Count.ToString());
        if (child != null)
        {
            Transform tsf = child.transform.FindChild("Grid");


            for (int i = 0, imax = tsf.childCount; i < imax; ++i)
            {
                slots.Add(tsf.GetChild(i).gameObject);
            }
        }

        // SetPackage indexes slots by item position, so the chosen Grid needs at least as many
        // children as there are items.
        SetPackage();
        // Clearing the flag makes the next DownloadBackground go straight to Idle unless ID
        // changes again.
        isChanged = false;
        ChangeState(State.Idle);

        while (IsNotChangedState)
            yield return null;
    }

    IEnumerator OnState_Idle()
    {
        while (IsNotChangedState)
            yield return null;
    }

    /// <summary>
    /// Keeps an item only on Android and only when the build's store has a key for it: GooglePlay
    /// needs GOOGLE_STORE_KEY and MyCard needs T_STORE_KEY. On any other platform the result is
    /// empty, so no slots are filled. Input order is kept.
    /// </summary>
    private List<string> GetPlatformItems(string[] items)
    {
        List<string> platformItems = new List<string>();
        for (int i = 0; i < items.Length; ++i)
        {
            DataShop data = DataShop.GetByEnumID(items[i]);
            Debug.Log("item : " + items[i]);
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay && (null != data.GetGOOGLE_STORE_KEY()))
                {
                    platformItems.Add(items[i]);
                }
                else if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard && data.GetT_STORE_KEY() != null)
                {
                    platformItems.Add(items[i]);
                }
            }
        }
        return platformItems;
    }

    /// <summary>
    /// GooglePlay prices come from ANDROID_COST split on ';' and indexed by country code: "kr"
    /// takes the first entry, "tw" the second, any other the third. For example, "a;b;c" with code
    /// "us" gives "c". MyCard uses the integer MY_CARD_COST as text, other stores except None use
    /// COST, and None gives an empty string.
    /// </summary>
    private string GetShopCost(DataShop dataShop)
    {
        string shopCost = string.Empty;
        if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay)
        {
            string[] cost = dataShop.GetANDROID_COST().Split(';');
            // Lower-cased first, so "KR" matches "kr" as well.
            string countryCode = Root.Instance.UserInfo.CountryCode.ToLower();
            switch (countryCode)
            {
                case "kr": shopCost = cost[0]; break;
                case "tw": shopCost = cost[1]; break;
                default: shopCost = cost[2]; break;
            }
        }
        else if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
        {
            int result = dataShop.GetMY_CARD_COST();
            shopCost = result.ToString();
        }
        else if (Root.Instance.buildSettings.storeType != BuildSettings.StoreType.None)
        {
            shopCost = dataShop.GetCOST();
        }

        return shopCost;
    }
    /// <summary>
    /// Names each slot after its item's shop ID, so OnClickItemSlot can read the ID back from the
    /// clicked object. It fills the description, price and discount labels found under the slot's
    /// Info child; missing labels are skipped.
    /// </summary>
    private void SetPackage()
    {
        for (int i = 0; i < items.Count; i++)
        {
            DataShop data = DataShop.GetByEnumID(items[i]);
            slots[i].name = data.GetID().ToString();
            Transform info = GameObjectHelper.Search(slots[i].transform, "Info");
            if (info != null)
            {
                Transform labelDescTsf = GameObjectHelper.Search(info, "LabelDesc");
                if (labelDescTsf != null)
                {
                    UILabel labelDesc = labelDescTsf.gameObject.GetComponent<UILabel>();
                    if (labelDesc != null)
                    {
                        labelDesc.text = data.GetDESC();
                    }
                }

                Transform labelTsf = GameObjectHelper.Search(info, "Label");
                if (labelTsf != null)
                {
                    UILabel label = labelTsf.gameObject.GetComponent<UILabel>();
                    if (label != null)
                    {
                        label.text = GetShopCost(data);
                    }
                }

                Transform labelDC = GameObjectHelper.Search(info, "LabelDC");
                if (labelDC != null)
                {
                    UILabel label = labelDC.gameObject.GetComponent<UILabel>();
                    if (label != null)
                    {
                        // DC is read as a fraction and shown as a whole percent, truncated: "0.25"
                        // gives "25%" and "0.333" gives "33%". A value that fails to parse shows
                        // "0%".
                        if (data.GetDC() != null)
                        {
                            float value = 0.0f;
                            float.TryParse(data.GetDC(), out value);
                            label.text = string.Format("{0}%", (int)(value * 100.0f));
                        }
                        else
                        {
                            label.text = string.Empty;
                        }
                    }
                }

                // With the MyCard store, each slot's image is switched to the mycard_icon sprite
                // and shown.
                if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
                {
                    Transform imgTsf = GameObjectHelper.Search(info, "imgImage");
                    if (imgTsf != null)
                    {
                        UISprite img = imgTsf.gameObject.GetComponent<UISprite>();
                        if (img != null)
                        {
                            img.spriteName = "mycard_icon";
                            img.gameObject.SetActive(true);
                        }
                    }
                }
            }

        }

    }

    /// <summary>
    /// 패키지를 구매합니다.
    /// </summary>
    private void BuyPackage(string purchaseData)
    {
        Debug.Log("PackageID : " + selectedItemID);
        string checkCompletion = string.Empty;
        DataShop dataShop = null;
        // The selected item must exist in the table, since its VIP points and cost are read below.
        Dictionary<uint, DataShop> dicDataShop = DataShop.GetDicDataShop();
        dicDataShop.TryGetValue(selectedItemID, out dataShop);

        int increaseVipPoint = dataShop.GetVIP_POINT();
        // The VIP level is worked out from current VIP exp plus this item's VIP points, so the
        // completion checks cover the level the purchase will reach.
        int vipLevel = GameHelper.CalculateLevel(1100012, Root.Instance.UserInfo.VipExp + increaseVipPoint);

        // Each non-empty check result is appended with ';' between entries. The joined list is
        // de-duplicated and attached through AddPayload before the buy call.
        string check1 = CompletionHelper.checkCompletion(ECompletionType.VipLevelBenefit, vipLevel.ToString(), 1);
        if (check1 != string.Empty)
        {
            if (checkCompletion != string.Empty)
            {
                checkCompletion += ";";
            }
            checkCompletion += check1;
        }
        string check2 = CompletionHelper.checkCompletion(ECompletionType.VipLevelAchieve, vipLevel.ToString(), 1);
        if (check2 != string.Empty)
        {
            if (checkCompletion != string.Empty)
            {
                checkCompletion += ";";
            }
            checkCompletion += check2;
        }

        if (checkCompletion != string.Empty)
        {
            checkCompletion = CompletionHelper.Distinct(checkCompletion);
            NetworkManager.Instance.AddPayload("checkCompletions", new object[] { checkCompletion });
        }

        string cost = GetShopCost(dataShop);

        Debug.Log("Use Cost : " + cost);
        // MyCard purchases send only the item ID; the other path also sends the store's purchase
        // data and the cost shown to the user.
        if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
        {
            NetworkManager.Instance.Call(OnNetworkCallback_BuyPackageByMyCardCoin,
                 "ShopService.buyPackageByMyCardCoin", new object[] { selectedItemID });
        }
        else
        {
            NetworkManager.Instance.Call(OnNetworkCallback_BuyPackage,
                  "ShopService.buyPackage", new object[] { selectedItemID, purchaseData, cost });
        }
    }

    /// <summary>
    /// Acts only on package payments. The reported itemID must equal the selected item's key for
    /// the current store before BuyPackage runs. Otherwise the loading overlay is hidden and a
    /// pay-fail message is shown, as also happens when the selected ID is not in the table.
    /// </summary>
    private void OnCompletePay(string purchaseData, string itemID, bool isPackage)
    {
        if (isPackage == false)
        {
            return;
        }

        Dictionary<uint, DataShop> dicDataShop = DataShop.GetDicDataShop();
        DataShop dataShop;
        if (dicDataShop.TryGetValue(selectedItemID, out dataShop))
        {
            if (dataShop == null)
            {
                Debug.LogError("PayError!!!!!!!!!!!!!!!!!!!!! ShopItemID = " + selectedItemID);
            }

            string storeKey = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay)
                {
                    storeKey = dataShop.GetGOOGLE_STORE_KEY();
                }
                else if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
                {
                    storeKey = dataShop.GetT_STORE_KEY();
                }
                else
                {
                    Debug.LogError("Check Store Type!!!!");
                }
            }

            if (storeKey == itemID)
            {
                Debug.Log("[Pay storeKey] : " + storeKey);
                Debug.Log("[Pay Success] : " + purchaseData);
                Debug.Log("[itemID] : " + itemID);
                BuyPackage(purchaseData);
            }
            else
            {
                Root.Instance.CommonUIManager.HideServerLoading();
                Debug.LogError("PayError!!!!!!!!!!!!!!!!!!!!! itemID != storeKey = " + itemID + " != " + storeKey);
                MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_PAY_FAIL", "CONFIRM", null, string.Empty);
            }
        }
        else
        {
            Root.Instance.CommonUIManager.HideServerLoading();
            Debug.LogError("PayError!!!!!!!!!!!!!!!!!!!!! ShopItemID = " + selectedItemID);
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_PAY_FAIL", "CONFIRM", null, string.Empty);
        }
    }

    /// <summary>
    /// Only logs the error and hides the loading overlay; the selection and the UI are left as they
    /// are.
    /// </summary>
    private void OnFailedPay(string error)
    {
        Debug.LogError("[Pay Error] : " + error);
        Root.Instance.CommonUIManager.HideServerLoading();
    }

    /// <summary>
    /// The slot's name holds the shop item ID set in SetPackage. With MyCard, the item's cost is
    /// compared with the user's MyCardCoin first, and the purchase stops with a message when the
    /// cost is higher. The name is passed to the confirm dialog as its data.
    /// </summary>
    void OnClickItemSlot(GameObject go)
    {
        if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard)
        {
            Dictionary<uint, DataShop> dicDataShop = DataShop.GetDicDataShop();
            DataShop dataShop;
            dicDataShop.TryGetValue(uint.Parse(go.name), out dataShop);
            // GetShopCost returns MY_CARD_COST as integer text for MyCard, so it parses straight
            // back.
            int cost = int.Parse(GetShopCost(dataShop));
            if (cost > Root.Instance.UserInfo.MyCardCoin)
            {
                MessageBoxHelper.ShowMessageBoxKey_OneButton(
                       "CONFIRM",
                       "ERROR_GAME_NOTENOUGH_MY_CARD_COIN",
                       "CONFIRM",
                        null);
                return;
            }
        }

        MessageBoxHelper.ShowMessageBoxKey_TwoButton(
                "ALERT",
                "UI_MSG_BUY_PACKAGEITEM",
                "NO",
                "YES",
                new MessageBox.buttonDelegate(OnMessageBoxCallback_BuyPackageItem), go.name);
    }

    void OnClickBack(GameObject go)
    {
        StopCoroutine(downTex.DownloadURLTexture());
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// When the box is ticked, records this package shop ID through SettingPrefs and closes the
    /// popup; unticking does nothing.
    /// </summary>
    void OnCheckClose(UICheckbox checkbox)
    {
        if (checkbox.isChecked == true)
        {
            SettingPrefs.Instance.CheckShowPackagePopupCheck((int)packageShopID);
            this.gameObject.SetActive(false);
        }
    }

    #region MessageBox Callback
    /// <summary>
    /// Button index 1 is YES. The chosen ID is stored before branching, so both the guest path and
    /// the server check see it. Guest accounts get a warning instead of the server check.
    /// </summary>
    void OnMessageBoxCallback_BuyPackageItem(int buttonIndex, string data)
    {
        if (buttonIndex == 1)
        {
            
            Debug.Log("BuyPackageItem  " + data);
            selectedItemID = uint.Parse(data);
            if (GFSDKManager.Instance.CallGetAccountGuestOrNot())
            {
                MessageBoxHelper.ShowMessageBoxKey_TwoButton(
                    "ALERT",
                    "MSG_WARNING_NOT_BUY_XES_AS_A_GUEST",
                    "NO",
                    "YES",
                    new MessageBox.buttonDelegate(OnMessageBoxCallback_BuyGeustWarning));
            }
            else
            {
                NetworkManager.Instance.Call(OnNetworkCallback_CheckBuyPackage,
                 "ShopService.checkBuyPackage", new object[] { uint.Parse(data) });
            }
        }
    }

    void OnMessageBoxCallback_BuyGeustWarning(int buttonIndex, string data)
    {
        // YES starts account binding; the purchase itself is not resumed from here.
        if (buttonIndex == 1)
        {
            GFSDKManager.Instance.CallBinding();
        }
    }
    #endregion //MessageBox Callback

    #region Network CallBack

    /// <summary>
    /// Runs on the server's reply to checkBuyPackage and shows the loading overlay. On Android,
    /// GooglePlay starts the store purchase and MyCard calls BuyPackage directly. When the store
    /// key is missing, the overlay is hidden again. On other platforms nothing follows the overlay.
    /// </summary>
    private void OnNetworkCallback_CheckBuyPackage(Hashtable result)
    {
        Debug.Log("OnNetworkCallback_CheckBuyPackage");
        Root.Instance.CommonUIManager.ShowServerLoding();
        if (Application.platform == RuntimePlatform.Android)
        {
            Dictionary<uint, DataShop> dicDataShop = DataShop.GetDicDataShop();
            DataShop data;
            dicDataShop.TryGetValue(selectedItemID, out data);

            if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay
                && data.GetGOOGLE_STORE_KEY() != null)
            {
                GFSDKManager.Instance.Buy(data.GetGOOGLE_STORE_KEY());
            }
            else if (Root.Instance.buildSettings.storeType == BuildSettings.StoreType.MyCard
                && data.GetT_STORE_KEY() != null)
            {
                // BuyPackage's MyCard path sends only the item ID, so this string is not passed to
                // the server.
                string purchaseData = "Rhcqhekdprthtm";
                BuyPackage(purchaseData);
            }
            else
            {
                Debug.LogError("STORE_KEY is null!!");
                Root.Instance.CommonUIManager.HideServerLoading();
            }
        }
    }

    private void OnNetworkCallback_BuyPackage(Hashtable result)
    {
        Debug.Log("OnNetworkCallback_BuyPackage");

        // vipExp arrives as a boxed long and is narrowed to int.
        int vipExp = (int)(long)result["vipExp"];
        Debug.Log("vipExp " + vipExp);
        Root.Instance.UserInfo.VipExp = vipExp;

        uint shopKey = uint.Parse(result["packageShopKey"].ToString());
        // serverTime is parsed with the invariant culture, so the result does not depend on the
        // device locale.
        DateTime now = DateTime.Parse(result["serverTime"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

        DataPackageShop dataPackage = DataPackageShop.GetByID(this.packageShopID);
        DataShop dataShop = DataShop.GetByID(selectedItemID);
        // VALUE_TYPE holds the name of a DataPackage.ePackageID member; Enum.Parse throws if it
        // names none.
        uint id = (uint)(int)Enum.Parse(typeof(DataPackage.ePackageID), dataShop.GetVALUE_TYPE());

        // Registers the bought package with its server key and purchase time, plus the rebuy type
        // and period of the current package shop.
        Root.Instance.AddPackageItem(shopKey,
                        this.packageShopID,
                        id,
                        now,
                        (EPackageShopRebuyType)dataPackage.GetREBUY_TYPE(),
                        dataPackage.GetREBUY_PERIOD());

        // The popup closes before the notice is shown; OnDisable then stops the state machine and
        // removes the pay listeners.
        gameObject.SetActive(false);

        DataShop buyItem = DataShop.GetByID(selectedItemID);
        string notice = string.Format(Localization.Localize("UI_MSG_BUY_PACKAGEITEM_NOTICE"), buyItem.GetNAME());
        MessageBoxHelper.ShowMessageBoxKey_OneButton(
                   "ALERT",
                    notice,
                    "CONFIRM",
                    null);

        // These broadcasts do not require a listener, so they do not fail when no screen is
        // listening.
        Messenger.Broadcast("SetVIPSlider", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("OnRefreshPackage", MessengerMode.DONT_REQUIRE_LISTENER);
        // The charge record uses the same cost text that was sent with the buy call.
        GFSDKManager.Instance.recordCharge(dataShop, GetShopCost(dataShop));
    }

    /// <summary>
    /// Follows the same flow as OnNetworkCallback_BuyPackage, and also stores the MyCardCoin
    /// balance from the reply and broadcasts RefreshMyCardCoin. No charge record is made here.
    /// </summary>
    private void OnNetworkCallback_BuyPackageByMyCardCoin(Hashtable result)
    {
        Debug.Log("OnNetworkCallback_BuyPackageByMyCardCoin");

        int vipExp = (int)(long)result["vipExp"];
        Debug.Log("vipExp " + vipExp);

        int myCardCoin = (int)(long)result["myCardCoin"];
        Debug.Log("myCardCoin " + myCardCoin);

        Root.Instance.UserInfo.SetMyCardCoin(myCardCoin);
        Root.Instance.UserInfo.VipExp = vipExp;

        uint shopKey = uint.Parse(result["packageShopKey"].ToString());
        DateTime now = DateTime.Parse(result["serverTime"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
        DataPackageShop dataPackage = DataPackageShop.GetByID(this.packageShopID);
        DataShop dataShop = DataShop.GetByID(selectedItemID);
        uint id = (uint)(int)Enum.Parse(typeof(DataPackage.ePackageID), dataShop.GetVALUE_TYPE());

        Root.Instance.AddPackageItem(shopKey,
                        this.packageShopID,
                        id,
                        now,
                        (EPackageShopRebuyType)dataPackage.GetREBUY_TYPE(),
                        dataPackage.GetREBUY_PERIOD());

        gameObject.SetActive(false);

        DataShop buyItem = DataShop.GetByID(selectedItemID);
        string notice = string.Format(Localization.Localize("UI_MSG_BUY_PACKAGEITEM_NOTICE"), buyItem.GetNAME());
        MessageBoxHelper.ShowMessageBoxKey_OneButton(
                   "ALERT",
                    notice,
                    "CONFIRM",
                    null);

        Messenger.Broadcast("SetVIPSlider", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("OnRefreshPackage", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("RefreshMyCardCoin", MessengerMode.DONT_REQUIRE_LISTENER);
    }
    #endregion//Network CallBack
}
