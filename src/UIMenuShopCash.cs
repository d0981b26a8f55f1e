/*
 * Panel that lists cash packages from the server's 'purchases' table and sells them. RefreshLabels
 * matches each amount label to a table key by the digits in its parent's name, writes the amount,
 * and renames the parent to that key. The buy handler later reads the key back from the parent
 * name, so labels must be refreshed before any purchase. A purchase passes through a yes/no box,
 * whose data argument carries the key, to ShopService.buyUserCash, and the reply stores the
 * player's cash and refreshes the top menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class UIMenuShopCash : UIManager
{
	public override void Awake( )
	{
		base.Awake( );
	}

	void Start( )
	{
		RefreshLabels( );
	}

	private void RefreshLabels()
	{
		IDictionary hashCash = NetworkManager.Instance.ServerProperty.GameExtraInfos<IDictionary>("purchases");

		UILabel[] comps = transform.GetComponentsInChildren<UILabel>(true);
		foreach(UILabel comp in comps)
		{
			string number;

			switch( comp.gameObject.name )
			{
				case "labelCashAmountValue":
					// Takes the first run of digits in the parent's name. int.Parse drops leading
					// zeros, so a parent numbered 03 matches a key ending in cash3, and the parent
					// name must contain digits or int.Parse throws.
					number = Regex.Match(comp.transform.parent.gameObject.name, @"\d+").Value;
					foreach(string key in hashCash.Keys)
					{
						// The key must end with "cash<N>" exactly, so "cash1" does not match
						// "cash10".
						if(key.EndsWith("cash" + int.Parse(number).ToString()))
						{
							comp.text = string.Format(Localization.instance.Get("UI_LABEL_CASH_AMOUNT"), 
							                          hashCash[key].ToString());
							// Renaming the parent to the full key is what lets OnClickBuyCashItem
							// look up the price and send that key to the server.
							comp.transform.parent.gameObject.name = key;
							break;
						}
					}
					break;
				
				// labelCashValue labels are matched but left unchanged.
				case "labelCashValue":
					break;
			}
		}
	}

	void OnEnable( )
	{
		RefreshLabels();
		Messenger.AddListener("OnShowChargeCashUI", OnShowChargeCashUI);
	}

	void OnDisable( )
	{
		Messenger.RemoveListener("OnShowChargeCashUI", OnShowChargeCashUI);
	}

	void OnClickBack (GameObject go)
	{
		Debug.Log("UIMenuShopCash::OnClickBack()");
		gameObject.SetActive(false);
	}

	void OnShowChargeCashUI ()
	{
		Debug.Log("UIMenuShopCash::OnShowChargeCashUI()");
		gameObject.SetActive(true);
	}

	void OnClickBuyCashItem (GameObject go)
	{
		Debug.Log("UIMenuShopCash::OnClickBuyCashItem() : " + go.transform.parent.gameObject.name);

		// The clicked button's parent carries the purchases key set in RefreshLabels. The same key
		// is forwarded as the message box's data so the callback can send it.
		int price = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("purchases", go.transform.parent.gameObject.name);
		MessageBoxHelper.ShowMessageBoxKey_TwoButton(	"CONFIRM", 
		                                             	string.Format(Localization.instance.Get("MSG_QUESTION_BUY_CASH"), price), 
		                                             	"NO", 
		            	                                "YES", 
		                	                            OnMessageBoxCallback_BuyCash,
		                    	                        go.transform.parent.gameObject.name);
	}
	
	void OnMessageBoxCallback_BuyCash( int index , string data  )
	{
		if(index == 1)
		{
			NetworkManager.Instance.Call(OnNetworkCallback_BuyUserCash, "ShopService.buyUserCash", data);
		}
	}

	void OnNetworkCallback_BuyUserCash (Hashtable result)
	{
		// The returned cash is unboxed as long and narrowed to int before being stored, then the
		// top menu is told to redraw.
		Root.Instance.UserInfo.SetCash((int)((long)result["cash"]));
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		
		MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_BUY_SUCCEEDED", "CONFIRM");
	}
}
