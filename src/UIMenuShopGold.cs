/*
 * Gold-package counterpart of the cash panel. Keys in the server's 'purchases' table take the form
 * gold<N>.<amount>: N is matched against the digits in a label's parent name, the part after the
 * dot is shown as the gold amount, and the table value is shown as the price. As in the cash
 * panel, the amount label renames its parent to the full key. The buy handler reads that key back
 * to look up the price, split out the amount and send the key to ShopService.buyUserGold, and the
 * reply updates both gold and cash before the top menu is refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class UIMenuShopGold : UIManager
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
		IDictionary hashGold = NetworkManager.Instance.ServerProperty.GameExtraInfos<IDictionary>("purchases");
		
		UILabel[] comps = transform.GetComponentsInChildren<UILabel>(true);
		foreach(UILabel comp in comps)
		{
			string number;
			string[] name;
			
			switch( comp.gameObject.name )
			{
			case "labelGoldAmountValue":
				number = Regex.Match(comp.transform.parent.gameObject.name, @"\d+").Value;
				foreach(string key in hashGold.Keys)
				{
					// The trailing dot keeps gold1 from matching gold10 keys. For example, a
					// parent named Item2 gives the prefix 'gold2.', so a key 'gold2.5000' matches
					// and name[1] is 5000.
					if(key.StartsWith("gold" + int.Parse(number).ToString() + "."))
					{
						name = key.Split('.');
						comp.text = string.Format(Localization.instance.Get("UI_LABEL_GOLD_AMOUNT"), 
						                          name[1]);
						
						// Because the key starts with gold<N>., the first digit run of the renamed
						// parent is still N, so later refreshes resolve the same key.
						comp.transform.parent.gameObject.name = key;
						break;
					}
				}
				break;
			
			// Same lookup as above, but this label shows the table entry, the price, and leaves
			// the parent's name untouched.
			case "labelGoldValue":

				number = Regex.Match(comp.transform.parent.gameObject.name, @"\d+").Value;
				foreach(string key in hashGold.Keys)
				{
					if(key.StartsWith("gold" + int.Parse(number).ToString() + "."))
					{
						comp.text = string.Format(Localization.instance.Get("UI_LABEL_GOLD_VALUE"), 
						                          hashGold[key].ToString());
						break;
					}
				}

				break;
			}
		}
	}
	
	void OnEnable( )
	{
		RefreshLabels();
		Messenger.AddListener("OnShowChargeGoldUI", OnShowChargeGoldUI);
	}
	
	void OnDisable( )
	{
		Messenger.RemoveListener("OnShowChargeGoldUI", OnShowChargeGoldUI);
	}
	
	void OnClickBack (GameObject go)
	{
		Debug.Log("UIMenuShopGold::OnClickBack()");
		gameObject.SetActive(false);
	}
	
	void OnShowChargeGoldUI ()
	{
		Debug.Log("UIMenuShop::OnShowChargeGoldUI()");
		gameObject.SetActive(true);
	}
	
	void OnClickBuyGoldItem (GameObject go)
	{
		Debug.Log("UIMenuShop::OnClickBuyGoldItem() : " + go.transform.parent.gameObject.name);

		// Splitting the key on '.' puts the amount in name[1]. The unsplit key is what is used for
		// the price lookup and passed to the callback.
		string[] name = go.transform.parent.gameObject.name.Split('.');
	
		int price = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("purchases", go.transform.parent.gameObject.name);
		MessageBoxHelper.ShowMessageBoxKey_TwoButton(	"CONFIRM", 
		                                             	string.Format(Localization.instance.Get("MSG_QUESTION_BUY_GOLD"), name[1], price.ToString()), 
		                                             	"NO", 
		            	                              "YES", 
		                	                            OnMessageBoxCallback_BuyGold,
		                    	                        go.transform.parent.gameObject.name);
	}

	void OnMessageBoxCallback_BuyGold( int index , string data  )
	{
		if(index == 1)
		{
			NetworkManager.Instance.Call(OnNetworkCallback_BuyUserGold, "ShopService.buyUserGold", data);
		}
	}
	
	void OnNetworkCallback_BuyUserGold (Hashtable result)
	{
		// Both balances come back in the reply; each is unboxed as long and narrowed to int before
		// being stored together.
		Root.Instance.UserInfo.SetGoldAndCash((int)((long)result["gold"]), (int)((long)result["cash"]));
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		
		MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_BUY_SUCCEEDED", "CONFIRM");
	}
}
