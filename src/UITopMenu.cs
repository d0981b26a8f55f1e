/*
 * Keeps the top bar's currency labels and the two stamina gauges (normal and PvP) in step with
 * Root.Instance.UserInfo. While enabled it listens for three refresh messages and updates the
 * time-to-full labels every half second; OnDisable cancels the repeat and removes the listeners.
 * Currency labels are matched by GameObject name, and stamina widgets are found through the
 * UIManager lookups GetLabel and GetControlGameObject. The charge buttons open the Shop window on
 * a tab, and the card button checks for guest accounts first.
 */
using UnityEngine;

public class UITopMenu : UIManager {

	public override void Awake() {
		base.Awake();
	}

	void OnEnable() {

		// No initial delay and a 0.5 second period, so the countdown text updates twice a second.
		InvokeRepeating ("RefreshAllStaminaRestTimeToFull",0.0f, 0.5f);

		Messenger.AddListener ("OnRefreshStaminaUI", OnRefreshStaminaUI);
		Messenger.AddListener ("OnRefreshPStaminaUI", OnRefreshPStaminaUI);
		Messenger.AddListener ("OnRefreshTopMenu", OnRefreshTopMenu);

		// Refreshes at once, since values may have changed while the menu was disabled.
		RefreshTopMenu ();	
	}

	void OnDisable() {
		CancelInvoke ("RefreshAllStaminaRestTimeToFull");
		
		Messenger.RemoveListener ("OnRefreshStaminaUI", OnRefreshStaminaUI);
		Messenger.RemoveListener ("OnRefreshTopMenu", OnRefreshTopMenu);
		Messenger.RemoveListener ("OnRefreshPStaminaUI", OnRefreshPStaminaUI);
	}

	void RefreshLabels() {

		// Inactive labels are included so hidden parts of the bar are filled too.
		UILabel[] labels = transform.GetComponentsInChildren<UILabel> (true);
		UserInfo userInfo = Root.Instance.UserInfo;
		if (userInfo == null) {
			return;
		}

		for (int i = 0; i < labels.Length; ++i) {
			
			// The label's GameObject name picks the value; labels with other names are left
			// unchanged.
			switch (labels [i].gameObject.name) {
			case "labelCashValue": 
				labels [i].text = userInfo.Cash.ToString ();
				break;
			case "labelGoldValue": 
				labels [i].text = userInfo.Gold.ToString ();
				break;
			case "labelAllyPointValue":
				// Shows the current value over a maximum from server properties, for example
				// "12/30".
				labels [i].text = userInfo.AllyPoint.ToString() + "/" + NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "allyPoint");
				break;
			case "labelSkullRingValue":
				labels [i].text = userInfo.SkullRing.ToString ();
				break;
			case "labelTrophyValue":
				labels [i].text = userInfo.Trophy.ToString ();
				break;
			case "labelSilverValue":
				labels [i].text = userInfo.Silver.ToString ();
				break;
			case "labelGemValue":		// 룬 제화
				labels [i].text = userInfo.Gem.ToString();
				break;
			case "labelMaterialValue":	// 재료
				labels [i].text = userInfo.EventMaterial.ToString();
				break;
			case "labelTrophylValue":	// 술집 교류 포인트
				labels [i].text = userInfo.Trophy.ToString();
				break;
			}
		}
	}

	void RefreshTopMenu() {

		RefreshLabels ();
		RefreshStaminaInfo ();
		RefreshPStaminaInfo ();
	}

	void RefreshStaminaInfo() {

		if (Root.Instance.UserInfo == null) {
			return;
		}

		if (GetLabel("StaminaValue") != null) {
			GetLabel ("StaminaValue").text = Root.Instance.UserInfo.Stamina.ToString() 
				+ "/" + Root.Instance.UserInfo.MaxStamina.ToString ();
		}

		GameObject controlGameObject = GetControlGameObject ("Stamina");
		if (controlGameObject != null) {
			UISlider slider = GetControlComponent<UISlider> ("SliderIcon", controlGameObject);
			// The slider gets the fill ratio, for example 30 of 60 stamina gives 0.5.
			slider.sliderValue = (float)Root.Instance.UserInfo.Stamina / (float)Root.Instance.UserInfo.MaxStamina;
			// Updates the countdown at once instead of waiting for the next half-second tick.
			RefreshStaminaRestTimeToFull ();
		}
	}

	void RefreshPStaminaInfo() {

		if (Root.Instance == null) {
			return;
		}

		if (GetLabel("PvPStaminaValue") != null) {
			GetLabel ("PvPStaminaValue").text = Root.Instance.UserInfo.PStamina.ToString() 
				+ "/" + Root.Instance.UserInfo.MaxPStamina.ToString ();
		}

		GameObject controlGameObject = GetControlGameObject ("StaminaPVP");
		if (controlGameObject != null) {
			UISlider slider = GetControlComponent<UISlider> ("SliderIcon", controlGameObject);
			slider.sliderValue = (float)Root.Instance.UserInfo.PStamina / (float)Root.Instance.UserInfo.MaxPStamina;
			RefreshPStaminaRestTimeToFull ();
		}
	}

	void RefreshAllStaminaRestTimeToFull() {
		RefreshStaminaRestTimeToFull ();
		RefreshPStaminaRestTimeToFull ();
	}

	void RefreshStaminaRestTimeToFull() {

		if (Root.Instance == null || Root.Instance.UserInfo == null) {
			return;
		}

		/* 방문 유저는 체크 하지 않는다. */
		if (Root.IsVisitUser == true) {
			return;
		}

		// When full, a localized message replaces the time string from UserInfo.
		if (Root.Instance.UserInfo.IsStaminaFull) {
			
			if (GetLabel ("StaminaUpdatedTime") != null) {
				GetLabel ("StaminaUpdatedTime").text = Localization.instance.Get("MSG_FULL_STAMINA");
			}
		} else {
			if (GetLabel ("StaminaUpdatedTime") != null) {
				GetLabel ("StaminaUpdatedTime").text = Root.Instance.UserInfo.StaminaRestTimeToFull;
			}
		}
	}

	void RefreshPStaminaRestTimeToFull() {

		if (Root.Instance == null || Root.Instance.UserInfo == null) {
			return;
		}

		if (Root.Instance.UserInfo.IsPStaminaFull) {
			
			if (GetLabel ("PvPStaminaUpdatedTime") != null) {
				GetLabel ("PvPStaminaUpdatedTime").text = Localization.instance.Get("MSG_FULL_PSTAMINA");
			}
		} else {
			if (GetLabel ("PvPStaminaUpdatedTime") != null) {
				GetLabel ("PvPStaminaUpdatedTime").text = Root.Instance.UserInfo.PStaminaRestTimeToFull;
			}
		}
	}

	void OnRefreshStaminaUI()
	{
		RefreshStaminaInfo ();
	}

	void OnRefreshPStaminaUI()
	{
		RefreshPStaminaInfo ();
	}

	void OnRefreshTopMenu()
	{
		RefreshTopMenu ();
	}

	//////////////////////////////////////////////////////////////////////////
	
	void OnClickChargeCash(GameObject go) {

		// Cash charging opens the Cash tab; the gold, stamina and PvP stamina buttons all open the
		// VipRecharge tab.
		GameObject obj = UIWindowManager.Instance.GetUIWindow ("Shop").gameObject;
		obj.SetActive (true);
		obj.GetComponent<UIShop> ().SetShopState (UIShop.Tab.Cash);
	}

	// 골드/스태미너/PVP 스태미너 구매 화면으로 같이 이동..
	void OnClickChargeGold(GameObject go) {

		GameObject obj = UIWindowManager.Instance.GetUIWindow ("Shop").gameObject;
		obj.SetActive (true);
		obj.GetComponent<UIShop> ().SetShopState (UIShop.Tab.VipRecharge);
	}

	void OnClickChargeStamina(GameObject go) {
		GameObject obj = UIWindowManager.Instance.GetUIWindow ("Shop").gameObject;
		obj.SetActive (true);
		obj.GetComponent<UIShop> ().SetShopState (UIShop.Tab.VipRecharge);
	}
	void OnClickChargePVPStamina(GameObject go) {
		GameObject obj = UIWindowManager.Instance.GetUIWindow ("Shop").gameObject;
		obj.SetActive (true);
		obj.GetComponent<UIShop> ().SetShopState (UIShop.Tab.VipRecharge);
	}
	
	//////////////////////////////////////////////////////////////////////////

	void OnClickChat(GameObject go) {
		// Broadcast without requiring a listener, so nothing fails if chat is not listening.
		Messenger.Broadcast ("OnShowChatting", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	// ------------------ [엠카드 청약모듈 연동]
	void OnClickMyCard(GameObject go) 
	{
		// Guest accounts get a two-button warning instead of the billing flow.
		if( GFSDKManager.Instance.CallGetAccountGuestOrNot() == true)
		{
			MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", "MSG_WARNING_NOT_BUY_XES_AS_A_GUEST", "NO", "YES",
			                                             OnMessageBoxCallback_BuyMyCardWarning);
		}
		else
		{
			// GO 엠카드 결제
			GFSDKManager.Instance.MyCardBilling();
		}
	}
	
	void OnMessageBoxCallback_BuyMyCardWarning(int buttonIndex, string data) 
	{
		// Button index 1 starts account binding; any other index does nothing.
		if (buttonIndex == 1)
		{
			GFSDKManager.Instance.CallBinding();
		}
	}
	// -----------------------
}
