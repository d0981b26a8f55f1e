/*
 * Build fills items for one tab from the user's unequipped and jewel items plus materials of every
 * type, numbers them, and sizes the draggable panel. The panel then calls OnRefreshItem for each
 * shown line. Clicks, tab buttons and the Messenger events registered while enabled rebuild the
 * tab, redraw it or change selectedItem. Select then tells the detail views through
 * OnRefreshInvenItem and OnRefreshDetailInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The item inventory of the character window, one tab at a time. Unequipped equipment is listed as
/// it is; materials are listed as copies, so a count the server sends back can be checked against
/// the one shown (GetItemCount).
/// </summary>
public class UIItemInventory : UIManager
{
	public enum Tab
	{
		Equipment,
		Enchant,
		Consume,
	}

	public XSUIDraggablePanelInventory invenList;
	public UICharacterDetailInfo charDetailInfo;
	public InvenItem selectedItem;

	Tab currentTab = Tab.Equipment;
	List<InvenItem> items = new List<InvenItem>();

	/// <summary>
	/// A material as one item per unit, so each can be picked alone; anything else as it is.
	/// </summary>
	public static List<InvenItem> ToBundleList(InvenItem item)
	{
		// For example, a material with bundleCount 3 gives three MaterialItems of count 1 with its
		// key and id; a count of 0 gives an empty list.
		List<InvenItem> list = new List<InvenItem>();
		if (item is MaterialItem)
		{
			for (int i = 0; i < item.bundleCount; i++)
			{
				list.Add(new MaterialItem(item.key, item.id, 1));
			}
		}
		else
		{
			list.Add(item);
		}
		return list;
	}

	public int GetItemCount(Tab tab, uint key)
	{
		int count = 0;
		// The shown tab reuses its list; any other tab is built fresh without changing the
		// display.
		foreach (InvenItem item in (tab == currentTab) ? items : GetItems(tab))
		{
			if (item.key == key)
			{
				// Counts are summed over every item with that key, so split bundles add up.
				count += item.bundleCount;
			}
		}
		return count;
	}

	void OnEnable()
	{
		InvenItem.newCount = 0;
		Messenger<Tab, bool>.AddListener("OnBuildInventory", OnBuildInventory);
		Messenger.AddListener("OnBuildInventoryAll", OnBuildInventoryAll);
		Messenger.AddListener("OnRefreshInventory", OnRefreshInventory);
		Messenger<Tab, int>.AddListener("OnRemoveInvenItem", OnRemoveInvenItem);
		Messenger<InvenItem>.AddListener("OnSelectInvenItem", Select);
		Messenger<Tab, uint>.AddListener("OnSelectInvenItemByKey", OnSelectInvenItemByKey);
		// The selection is cleared before the first Build, so an opened window shows no highlight.
		selectedItem = null;
		Build(currentTab);
	}

	void OnDisable()
	{
		Messenger<Tab, bool>.RemoveListener("OnBuildInventory", OnBuildInventory);
		Messenger.RemoveListener("OnBuildInventoryAll", OnBuildInventoryAll);
		Messenger.RemoveListener("OnRefreshInventory", OnRefreshInventory);
		Messenger<Tab, int>.RemoveListener("OnRemoveInvenItem", OnRemoveInvenItem);
		Messenger<InvenItem>.RemoveListener("OnSelectInvenItem", Select);
		Messenger<Tab, uint>.RemoveListener("OnSelectInvenItemByKey", OnSelectInvenItemByKey);
	}

	List<InvenItem> GetItems(Tab tab)
	{
		List<InvenItem> list = new List<InvenItem>();
		foreach (InvenItem item in Root.Instance.UserInfo.GetDontEquipedItemList().Concat(Root.Instance.UserInfo.GetJewelItemList()))
		{
			if (item.inventoryTab == tab)
			{
				list.Add(item);
			}
		}
		// Every value of EMaterialType is visited, so materials of all types can land in the tab.
		foreach (EMaterialType type in Enum.GetValues(typeof(EMaterialType)))
		{
			foreach (InvenItem item in Root.Instance.UserInfo.GetMaterialItemListByType(type))
			{
				if (item.inventoryTab == tab)
				{
					list.Add(new MaterialItem(item.key, item.id, item.bundleCount));
				}
			}
		}
		return list;
	}

	void Build(Tab tab)
	{
		currentTab = tab;
		items = GetItems(tab);
		for (int i = 0; i < items.Count; i++)
		{
			// Unequipped and jewel items are the user's own objects, so idx is written on them;
			// materials get it on their copies.
			items[i].idx = i;
		}
		invenList.BuildInventory(items.Count, OnRefreshItem, gameObject);
	}

	void OnRefreshItem(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;
			line.go[i].SetActive(index < items.Count);
			if (index < items.Count)
			{
				// The slot is named by its index so OnClickInvenItem can parse it back into items.
				line.go[i].name = index.ToString();
				items[index].SetUI(line.go[i].GetComponentInChildren<UIItemFrame>(true));
				GetControlGameObject("Selection", line.go[i]).SetActive(items[index] == selectedItem);
			}
		}
	}

	void Select(InvenItem item)
	{
		selectedItem = item;
		invenList.callRegisteredFuntion();
		Messenger<InvenItem>.Broadcast("OnRefreshInvenItem", item, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshDetailInfo", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnBuildInventory(Tab tab, bool resetSelection)
	{
		if (resetSelection)
		{
			selectedItem = null;
		}
		Build(tab);
	}

	void OnBuildInventoryAll()
	{
		Build(currentTab);
	}

	void OnRefreshInventory()
	{
		invenList.callRegisteredFuntion();
	}

	void OnRemoveInvenItem(Tab tab, int idx)
	{
		// The selection is dropped before Build, and Select(null) then tells the detail views that
		// nothing is selected.
		selectedItem = null;
		Build(tab);
		Select(null);
	}

	void OnSelectInvenItemByKey(Tab tab, uint key)
	{
		Build(tab);
		// Find gives null when no item has that key, which clears the selection.
		Select(items.Find(item => item.key == key));
	}

	void OnClickInvenItem(GameObject go)
	{
		int index;
		// Names that are not numbers, or indexes past a rebuilt list, are ignored.
		if (int.TryParse(go.name, out index) && index < items.Count)
		{
			Select(items[index]);
		}
	}

	void OnClickTabEquipment(GameObject go)
	{
		Build(Tab.Equipment);
	}

	void OnClickTabEnchant(GameObject go)
	{
		Build(Tab.Enchant);
	}

	void OnClickTabConsume(GameObject go)
	{
		Build(Tab.Consume);
	}
}
