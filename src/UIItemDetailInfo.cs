using UnityEngine;

/// <summary>
/// The information of one item: its frame ("ItemFrame"), name, stats, sale price and, with
/// showEnchant, its enchant progress ("Enchant": "sliderExp", "labelExp"). selectState tells
/// whether it is selected ("SelectOn", "SelectOff", "Empty").
/// </summary>
public class UIItemDetailInfo : MonoBehaviour
{
	public XSUIState selectState;

	public void Setup(DataEquipment data, bool showEnchant = false)
	{
		string stats = string.Empty;
		for (int i = 0; i < data.GetAPPLY_STATCount(); i++)
		{
			stats += Localization.instance.Get(((EAppliableStat)data.GetAPPLY_STAT(i)).ToString()) + "\n";
		}
		Show(data.GetNAME(), stats, GameHelper.GetSellItemPrice(data.GetID(), EGoodsType.Gold));
		GetChild<UIItemFrame>("ItemFrame").Setup(data, 0, UIItemFrame.EStateCurrent.Normal, false);
		SetActive("Enchant", false);
	}

	public void Setup(DataMaterial data, bool showEnchant = false)
	{
		Show(data.GetNAME(), string.Empty, GameHelper.GetSellItemPrice(data.GetID(), EGoodsType.Gold));
		GetChild<UIItemFrame>("ItemFrame").Setup(data, 0, UIItemFrame.EStateCurrent.Normal, false);
		SetActive("Enchant", false);
	}

	/// <summary>
	/// An item the player holds; null shows nothing.
	/// </summary>
	public void Setup(EquipItem item, bool showEnchant)
	{
		if (item == null)
		{
			Reset();
			return;
		}

		Setup(item.data);
		GetChild<UIItemFrame>("ItemFrame").Setup(item, UIItemFrame.EStateCurrent.Normal, false);
		SetActive("Enchant", showEnchant);
		if (showEnchant)
		{
			GetChild<UISlider>("sliderExp").sliderValue = item.currentExpRatio;
			GetChild<UILabel>("labelExp").text = EquipItem.s_expRatioString(item.data.GetLEVEL(), item.EnchantExp);
		}
	}

	/// <summary>
	/// A reward of any kind: a character, an item or a gacha draw.
	/// </summary>
	public void Setup(EGoodsType type, int id)
	{
		switch (type)
		{
			case EGoodsType.Equipment:
				Setup(DataEquipment.GetByID((uint)id));
				return;

			case EGoodsType.Material:
				Setup(DataMaterial.GetByID((uint)id));
				return;

			case EGoodsType.Character:
				Show(DataActor.GetByID((uint)id).GetNAME(), string.Empty, 0);
				break;

			default:
				Show(DataGacha.GetByID((uint)id).GetDESC(), string.Empty, 0);
				break;
		}
		GetChild<UIItemFrame>("ItemFrame").Reset(UIItemFrame.EStateCurrent.Empty);
		SetActive("Enchant", false);
	}

	public void Reset()
	{
		Show(string.Empty, string.Empty, 0);
		GetChild<UIItemFrame>("ItemFrame").Reset(UIItemFrame.EStateCurrent.Empty);
		SetActive("Enchant", false);
	}

	void Show(string name, string stats, int price)
	{
		GetChild<UILabel>("labelName").text = name;
		GetChild<UILabel>("labelStat").text = stats;
		GetChild<UILabel>("labelPrice").text = price > 0 ? price.ToString() : string.Empty;
	}

	void SetActive(string name, bool active)
	{
		Transform child = transform.Search(name);
		if (child != null)
		{
			child.gameObject.SetActive(active);
		}
	}

	T GetChild<T>(string name) where T : Component
	{
		Transform child = transform.Search(name);
		return child != null ? child.GetComponent<T>() : null;
	}
}
