using UnityEngine;

/// <summary>
/// The special shop window (normal, arena, guerrilla or event): the shop of that type the player
/// may use now, with its name and next refresh.
/// </summary>
public class UISpecialShop : UIManager
{
	public UILabel labelTitle;
	public UILabel labelUpdateTime;

	ESpecialShopType shopType;
	DataSpecialShop shop;

	/// <summary>
	/// False when no shop of that type is open to the player yet.
	/// </summary>
	public bool Set(ESpecialShopType type)
	{
		shopType = type;
		shop = GameHelper.GetAvailableSpecialShop(type, Root.Instance.UserInfo.Level, Root.Instance.UserInfo.LastDungeonID);
		return shop != null;
	}

	void OnEnable()
	{
		labelTitle.text = (shop != null) ? shop.GetNAME() : string.Empty;
		labelUpdateTime.text = GameHelper.GetNextUpdateTimeString(shopType) ?? string.Empty;
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
