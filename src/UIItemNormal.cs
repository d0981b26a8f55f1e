using UnityEngine;

/// <summary>
/// The equipment and inventory page of the character window: the buttons that act on the selected
/// worn item (uiItemEquip) or inventory item.
/// </summary>
public class UIItemNormal : UIManager
{
	public UIItem uiItem;
	public UIItemEquip uiItemEquip;
	public GameObject btnCraft;
	public GameObject btnUse;

	MaterialItem materialToSell;

	void OnEnable()
	{
		Messenger<MaterialItem>.AddListener("OnShowMaterialSell", OnShowMaterialSell);
		Messenger<InvenItem>.AddListener("OnRefreshInvenItem", OnRefreshInvenItem);
		Messenger<MaterialItem>.AddListener("OnCompleteConsume", OnCompleteConsume);
	}

	void OnDisable()
	{
		Messenger<MaterialItem>.RemoveListener("OnShowMaterialSell", OnShowMaterialSell);
		Messenger<InvenItem>.RemoveListener("OnRefreshInvenItem", OnRefreshInvenItem);
		Messenger<MaterialItem>.RemoveListener("OnCompleteConsume", OnCompleteConsume);
	}

	/// <summary>
	/// A material row offers its craft (of itself when it is made from the one below it, else of
	/// the one it makes); a character potion is used on the character shown.
	/// </summary>
	void OnRefreshInvenItem(InvenItem item)
	{
		MaterialItem material = item as MaterialItem;
		btnCraft.SetActive(material != null && (MaterialItem.isCraftable(material.data) || material.data.GetUPGRADE_ITEM_ID() != null));
		btnUse.SetActive(material != null && material.isConsumable && material.inventoryTab == UIItemInventory.Tab.Consume);
	}

	void OnClickCraft(GameObject go)
	{
		DataMaterial data = DataMaterial.GetByID(uiItemEquip.uiInven.selectedItem.id);
		if (MaterialItem.isCraftable(data))
		{
			Messenger<DataMaterial, UIMaterialCraft.CallbackFinishCraft>.Broadcast("OnShowMaterialCraft", data, OnFinishCraft, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		else
		{
			Messenger<uint, UIMaterialCraft.CallbackFinishCraft>.Broadcast("OnShowAllCraft", data.GetUPGRADE_ITEM_ID().GetID(), OnFinishCraft, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	void OnFinishCraft()
	{
		Messenger.Broadcast("OnBuildInventoryAll", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnClickUse(GameObject go)
	{
		uiItemEquip.uiInven.selectedItem.Consume(uiItemEquip.uiCharDetailInfo.GetCharInfo().Key);
	}

	/// <summary>
	/// The character that took a potion shows its new level.
	/// </summary>
	void OnCompleteConsume(MaterialItem item)
	{
		uiItemEquip.uiCharDetailInfo.Refresh();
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
