/*
 * Each OnSelectedInventoryCharacter toggles a key in keyGroup and redraws the count and gold
 * total. Selling sends the keys to CharacterService.sellCharacters. The reply sets the gold, drops
 * the sold characters from the user's list, empties keyGroup and asks the top menu and inventory
 * list to redraw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The unit screen's sell page: the characters picked in the inventory (keyGroup), their count and
/// the gold they sell for.
/// </summary>
public class UIUnitSell : UIManager
{
	public UILabel labelCount;
	public UILabel labelGold;

	public List<uint> keyGroup = new List<uint>();

	void OnEnable()
	{
		// keyGroup is cleared on enable and on disable, so a selection does not carry over to the
		// next opening.
		keyGroup.Clear();
		Messenger<CharInfo>.AddListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
		RefreshSellInfo();
	}

	void OnDisable()
	{
		Messenger<CharInfo>.RemoveListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		keyGroup.Clear();
	}

	/// <summary>
	/// Characters in a deck or liked are kept.
	/// </summary>
	public bool CanBeSold(CharInfo charInfo)
	{
		if (Root.Instance.UserInfo.IsSettingDeck(charInfo))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_MATERIAL_INDECK", "CONFIRM");
			return false;
		}
		return !GameDataManager.Instance.IsLike(charInfo.Key);
	}

	void OnSelectedInventoryCharacter(CharInfo charInfo)
	{
		// Remove returns false for a key not yet picked, so picking a character twice unselects
		// it.
		if (!keyGroup.Remove(charInfo.Key))
		{
			keyGroup.Add(charInfo.Key);
		}
		RefreshSellInfo();
	}

	void RefreshSellInfo()
	{
		int gold = 0;
		foreach (uint key in keyGroup)
		{
			// For example, characters selling for 100 and 250 gold give 350.
			gold += GameHelper.GetSellItemPrice(Root.Instance.UserInfo.GetCharInfoByKey(key).ID, EGoodsType.Gold);
		}
		labelCount.text = keyGroup.Count.ToString();
		labelGold.text = gold.ToString();
	}

	void OnClickSell(GameObject go)
	{
		if (keyGroup.Count > 0)
		{
			// Keys go as one comma-separated string, for example "12,40,7".
			NetworkManager.Instance.Call(OnNetworkCallback_SellCharacters, "CharacterService.sellCharacters", string.Join(",", keyGroup));
		}
	}

	void OnNetworkCallback_SellCharacters(Hashtable data)
	{
		// The boxed value is unboxed as long first, since unboxing straight to int throws on a
		// boxed long.
		Root.Instance.UserInfo.SetGold((int)(long)data["gold"]);
		foreach (uint key in keyGroup)
		{
			Root.Instance.UserInfo.RemoveCharInfoByKey(key);
		}
		keyGroup.Clear();
		RefreshSellInfo();

		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
