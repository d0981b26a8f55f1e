using UnityEngine;

/// <summary>
/// The equipment and inventory page of the character window: the buttons that act on the selected
/// worn item (uiItemEquip) or inventory item.
/// </summary>
public class UIItemNormal : UIManager
{
	public UIItem uiItem;
	public UIItemEquip uiItemEquip;

	MaterialItem materialToSell;

	void OnEnable()
	{
		Messenger<MaterialItem>.AddListener("OnShowMaterialSell", OnShowMaterialSell);
	}

	void OnDisable()
	{
		Messenger<MaterialItem>.RemoveListener("OnShowMaterialSell", OnShowMaterialSell);
	}

	/// <summary>
	/// An equipment slot of uiItemEquip: 0-2 the basic, 3-5 the extension slots.
	/// </summary>
	void OnClickEquipSlot(GameObject go)
	{
		int index = System.Array.IndexOf(uiItemEquip.uiEquipSlot, go.GetComponent<UIItemFrame>());
		uiItemEquip.ChangeEquipSlotTab(index < 3 ? UIItemEquip.EquipSlot.Basic : UIItemEquip.EquipSlot.Extension);
		uiItemEquip.ChangeEquipSlotType((EEquipItemType)(index % 3 + 1), true);
	}

	void OnClickEnchant(GameObject go)
	{
		if (uiItemEquip.uiCharDetailInfo.SelectedEquipItem != null)
		{
			uiItem.ChangeState(UIItem.State.Enchant);
		}
	}

	void OnClickBtnJewel(GameObject go)
	{
		if (uiItemEquip.uiCharDetailInfo.SelectedEquipItem != null)
		{
			uiItem.ChangeState(UIItem.State.Jewel);
		}
	}

	void OnClickEquipUpgrade(GameObject go)
	{
		if (uiItemEquip.uiCharDetailInfo.SelectedEquipItem != null)
		{
			uiItemEquip.uiCharDetailInfo.SelectedEquipItem.Uprade();
		}
	}

	void OnClickInvenUpgrade(GameObject go)
	{
		if (uiItemEquip.uiInven.selectedItem != null)
		{
			uiItemEquip.uiInven.selectedItem.Uprade();
		}
	}

	void OnClickSell(GameObject go)
	{
		if (uiItemEquip.uiInven.selectedItem != null)
		{
			uiItemEquip.uiInven.selectedItem.Sell();
		}
	}

	/// <summary>
	/// A material is sold as a whole bundle, once the player agrees.
	/// </summary>
	void OnShowMaterialSell(MaterialItem item)
	{
		materialToSell = item;
		MessageBoxHelper.ShowMessageBox_TwoButton(Localization.Localize("ALERT"), item.GetNAME() + " x" + item.bundleCount,
			Localization.Localize("NO"), Localization.Localize("YES"), OnMessageBoxCallback_SellMaterial);
	}

	void OnMessageBoxCallback_SellMaterial(int buttonIndex, string data)
	{
		if (buttonIndex == 1)
		{
			materialToSell.Sell(materialToSell.bundleCount);
		}
	}
}
