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
		transform.Search<UIItemFrame>("ItemFrame").Setup(data, 0, UIItemFrame.EStateCurrent.Normal, false);
		transform.SetActive("Enchant", false);
	}

	public void Setup(DataMaterial data, bool showEnchant = false)
	{
		Show(data.GetNAME(), string.Empty, GameHelper.GetSellItemPrice(data.GetID(), EGoodsType.Gold));
		transform.Search<UIItemFrame>("ItemFrame").Setup(data, 0, UIItemFrame.EStateCurrent.Normal, false);
		transform.SetActive("Enchant", false);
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
		transform.Search<UIItemFrame>("ItemFrame").Setup(item, UIItemFrame.EStateCurrent.Normal, false);
		transform.SetActive("Enchant", showEnchant);
		if (showEnchant)
		{
			transform.Search<UISlider>("sliderExp").sliderValue = item.currentExpRatio;
			transform.Search<UILabel>("labelExp").text = EquipItem.s_expRatioString(item.data.GetLEVEL(), item.EnchantExp);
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
		transform.Search<UIItemFrame>("ItemFrame").Reset(UIItemFrame.EStateCurrent.Empty);
		transform.SetActive("Enchant", false);
	}

	public void Reset()
	{
		Show(string.Empty, string.Empty, 0);
		transform.Search<UIItemFrame>("ItemFrame").Reset(UIItemFrame.EStateCurrent.Empty);
		transform.SetActive("Enchant", false);
	}

	void Show(string name, string stats, int price)
	{
		transform.Search<UILabel>("labelName").text = name;
		transform.Search<UILabel>("labelStat").text = stats;
		transform.Search<UILabel>("labelPrice").text = price > 0 ? price.ToString() : string.Empty;
	}
}
