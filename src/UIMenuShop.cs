/*
 * Drives the shop menu. Each purchase handler compares a server-configured price with the player's
 * cash and shows a not-enough-cash box if it is too low. Otherwise it calls a server service,
 * either directly or through a yes/no box whose callback sends the request on button index 1. Each
 * network callback writes the server's value into the shared Root.Instance.UserInfo, broadcasts
 * OnRefreshTopMenu so the top bar redraws, and shows a confirmation box. Cash and gold buying is
 * handed to separate panels by Messenger broadcasts, and while enabled the shop also answers an
 * OnChargeStaminaUI broadcast by starting a stamina recharge.
 */
using UnityEngine;
using System.Collections;

public class UIMenuShop : UIManager
{
	public override void Awake( )

	{
		base.Awake( );
	}

	void OnEnable( )
	{
		RefreshLabels( );
		// The listener exists only between OnEnable and OnDisable, so an OnChargeStaminaUI
		// broadcast while the shop is inactive starts no recharge from here.
		Messenger.AddListener("OnChargeStaminaUI", OnChargeStaminaUI);
	}

	void OnDisable( )
	{
		Messenger.RemoveListener("OnChargeStaminaUI", OnChargeStaminaUI);
	}

	void RefreshLabels()
	{
	}

	/// <summary>
	/// Closes the shop, reactivates the MainMenu manager and checks the bottom bar's btnMain
	/// checkbox so the selected tab matches the screen now shown.
	/// </summary>
	void OnClickBack (GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickBack()");
		gameObject.SetActive(false);
		Root.Instance.GetUIManager("MainMenu").gameObject.SetActive(true);
		
		UIManager bottomMenu = Root.Instance.GetUIManager("BottomMenu");
		UICheckbox bottomMain = bottomMenu.GetControlComponent<UICheckbox>("btnMain");
		bottomMain.isChecked = true;
	}
	

	void OnClickBuyDeckPreset(GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickBuyDeckPreset()");

		// The price comes from the server's 'prices' table and is only compared locally; the
		// purchase itself is the server call made after the player confirms.
		int nPrice = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "buyDeckCount");
		if(nPrice > Root.Instance.UserInfo.Cash)
		{	// error 
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM");
			return;
		}
		
		MessageBoxHelper.ShowMessageBoxKey_TwoButton(	"ALERT", 
														"MSG_QUESTION_BUY_DECKPRESET", 
														"NO", 
		                                                "YES", 
		                                                OnMessageBoxCallback_BuyDeckPreset);
	}

	/// <summary>
	/// buttonIndex 1 is taken as the confirming choice; any other index ends the flow with no
	/// request. A loading indicator is shown before the call goes out.
	/// </summary>
	void OnMessageBoxCallback_BuyDeckPreset ( int buttonIndex , string data  )
	{
		if(buttonIndex == 1)
		{
			Root.Instance.CommonUIManager.ShowServerLoding();
			NetworkManager.Instance.Call(OnNetworkCallback_BuyUserDeck, "ShopService.buyUserDeck");
		}
	}

	void OnClickBuyCharacterSlot(GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickBuyCharacterSlot()");
		
		int nPrice = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "buyCharacterInventoryCount");
		if(nPrice > Root.Instance.UserInfo.Cash)
		{	// error 
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM");
			return;
		}
		
		// The question text is built here: the localized template gets the price as {0} and the
		// etc.addCharacterSlotCount value as {1}.
		MessageBoxHelper.ShowMessageBoxKey_TwoButton(	"ALERT", 
														string.Format(Localization.instance.Get("MSG_QUESTION_BUY_CHARACTERSLOT"), nPrice, NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "addCharacterSlotCount")), 
														"NO", 
		                                                "YES", 
		                                                OnMessageBoxCallback_BuyCharacterInventory);
	}
	
	void OnMessageBoxCallback_BuyCharacterInventory( int buttonIndex , string data  )
	{
		if(buttonIndex == 1)
		{
			NetworkManager.Instance.Call(OnNetworkCallback_BuyUserCharacterInventory, "ShopService.buyUserCharacterInventory");
		}
	}
	
	/// <summary>
	/// Unlike the deck and slot purchases, the recharge goes straight to the server with no yes/no
	/// box once the cash check passes.
	/// </summary>
	void OnClickRechargeStamina(GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickRechargeStamina()");

		int price = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "rechargeStamina");
		if(price > Root.Instance.UserInfo.Cash)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM");
			return;
		}

		NetworkManager.Instance.Call(OnNetworkCallback_RechargeUserStamina, "UserService.rechargeUserStamina");
	}
	
	void OnClickRechargePStamina(GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickRechargePStamina()");
		
		// Uses the same prices.rechargeStamina value as the stamina recharge for its cash check,
		// then calls the separate rechargeUserPStamina service.
		int price = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "rechargeStamina");
		if(price > Root.Instance.UserInfo.Cash)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM");
			return;
		}
		
		NetworkManager.Instance.Call(OnNetworkCallback_RechargeUserPStamina, "UserService.rechargeUserPStamina");
	}
	

	void OnClickMenuBuyCash(GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickMenuBuyCash()");

		// The panel is activated before the broadcast, so a panel that registers its listener in
		// OnEnable, as UIMenuShopCash does, is listening when OnShowChargeCashUI goes out.
		GameObject objCash = Root.Instance.CommonUIManager.GetControlGameObject("MenuShopCash");
		objCash.SetActive(true);
		Messenger.Broadcast("OnShowChargeCashUI", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnClickMenuBuyGold(GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickMenuBuyGold()");

		GameObject objGold = Root.Instance.CommonUIManager.GetControlGameObject("MenuShopGold");
		objGold.SetActive(true);
		Messenger.Broadcast("OnShowChargeGoldUI", MessengerMode.DONT_REQUIRE_LISTENER);
	}



	/// <summary>
	/// Reached by a broadcast from elsewhere; null is passed because OnClickRechargeStamina never
	/// reads its GameObject argument.
	/// </summary>
	void OnChargeStaminaUI()
	{
		Debug.Log("UIMenuShop::OnChargeStaminaUI()");
		OnClickRechargeStamina(null);
	}

	void OnNetworkCallback_RechargeUserStamina(Hashtable result)
	{
		// The cast unboxes a long and then narrows it to int; a value boxed as any other type
		// would throw InvalidCastException.
		Root.Instance.UserInfo.RechargeStamina((int)((long)result["stamina"]));
		
		//refresh top
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		
		
		//alert
		MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_RECHARGED_STAMINA", "CONFIRM");
	}
	void OnNetworkCallback_RechargeUserPStamina(Hashtable result)
	{
		Root.Instance.UserInfo.RechargePStamina((int)((long)result["pstamina"]));
		
		//refresh top
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		
		//alert
		MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_RECHARGED_PSTAMINA", "CONFIRM");
	}
	
	void OnNetworkCallback_BuyUserCharacterInventory(Hashtable result)
	{
		// The old maximum is read before BuyCharacterInventory updates it, so the success text can
		// show the slot count added, the old maximum and the new maximum.
		int old = Root.Instance.UserInfo.MaxCharacterInventoryCount;
		Root.Instance.UserInfo.BuyCharacterInventory((int)((long)result["characterInventoryCount"]));
		
		//refresh top
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

		//alert
		MessageBoxHelper.ShowMessageBox_OneButton(	Localization.instance.Get("CONFIRM"),
		                                          	string.Format(Localization.instance.Get("MSG_BUY_CHARACTERSLOT"), 
		                                           	              NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "addCharacterSlotCount").ToString(),
		                                           	              old,
		                                               	          Root.Instance.UserInfo.MaxCharacterInventoryCount),
		                                    		Localization.instance.Get("CONFIRM"),
		                                          	null);
	}

	void OnNetworkCallback_BuyUserDeck(Hashtable result)
	{
        // deckKey is unboxed as long and narrowed to uint. Besides the top bar, the lobby and
        // arena deck lists are told to rebuild so the new deck appears there.
        Root.Instance.UserInfo.BuyDeck((uint)((long)result["deckKey"]));
		//refresh top
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

		//event
		Messenger.Broadcast("OnBuildLobbyDeckList", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshArenaDeckList", MessengerMode.DONT_REQUIRE_LISTENER);

		//alert
		MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", Localization.instance.Get("MSG_BUY_DECK"), "CONFIRM");
	}
}
