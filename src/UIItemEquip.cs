/*
 * Shows and drives the equipment panel for one character: a Basic tab and an Extension tab of
 * three gear slots each, plus detail views for the worn item and the selected inventory item.
 * Messenger events registered in OnEnable make RefreshSlot read the worn items of the visible tab
 * into a cache, paint each slot frame, and then call RefreshDetailInfo to update both detail
 * panels and the action buttons. Incoming inventory changes may switch tab and selection first.
 * OnClickEquip checks the selected inventory item against the selected slot before asking it to
 * equip itself.
 */
using System;
using UnityEngine;

public class UIItemEquip : MonoBehaviour
{
	/// <summary>
	/// Chooses which three frames of uiEquipSlot are live and adds 3 to every slot number sent to
	/// or read from user data.
	/// </summary>
	[HideInInspector]
	public UIItemEquip.EquipSlot currentEquipSlotTab;
	public UIItem uiItem;
	public UIItemNormal uiNormal;
	public UIItemInventory uiInven;
	public UICharacterDetailInfo uiCharDetailInfo;
	public GameObject btnEnchant;
	public GameObject btnEquip;
	public GameObject btnSell;
	public GameObject btnEquipUpgrade;
	public GameObject btnInvenUpgrade;
	public GameObject btnUnEquip;
	public GameObject btnJewel;
	public UIItemFrame[] uiEquipSlot;
	public GameObject equipTween;
	/// <summary>
	/// Offset from Weapon gives the index inside the current tab. None means no slot is selected.
	/// </summary>
	[HideInInspector]
	public EEquipItemType selectedEquipType;
	public UIItemDetailInfo invenInfo;
	public UIItemDetailInfo equipedInfo;
	/// <summary>
	/// The three frames of the visible tab. ChangeEquipSlotTab points them at entries 0..2 or 3..5
	/// of uiEquipSlot, so uiEquipSlot needs at least six frames.
	/// </summary>
	private UIItemFrame[] uiCurrentTabEquipSlot = new UIItemFrame[3];
	/// <summary>
	/// Worn items of the visible tab, filled by RefreshSlot and indexed by the offset from Weapon.
	/// A null entry marks an empty or locked slot.
	/// </summary>
	private EquipItem[] equipItem = new EquipItem[3];

	/// <summary>
	/// Absolute slot number used by user data: the offset from Weapon, plus 3 on the Extension tab.
	/// For example, a type two past Weapon gives 2 on Basic and 5 on Extension.
	/// </summary>
	public int equipSlotIndex
	{
		get
		{
			return (int)(this.selectedEquipType - EEquipItemType.Weapon + ((this.currentEquipSlotTab != UIItemEquip.EquipSlot.Extension) ? 0 : 3));
		}
	}

	/// <summary>
	/// Reads the cache, so it reflects the last RefreshSlot for the current tab. It returns 0 when
	/// nothing is selected.
	/// </summary>
	public uint selectedEquipKey
	{
		get
		{
			if (this.selectedEquipType == EEquipItemType.None)
			{
				return 0u;
			}
			return this.equipItem[(int)(this.selectedEquipType - EEquipItemType.Weapon)].key;
		}
	}

	private void Awake()
	{
		// Starts on the Basic tab's frames, the same mapping ChangeEquipSlotTab sets for Basic.
		for (int i = 0; i < this.uiCurrentTabEquipSlot.Length; i++)
		{
			this.uiCurrentTabEquipSlot[i] = this.uiEquipSlot[i];
		}
		this.OnRefreshInvenItem(null);
	}

	private void OnEnable()
	{
		// Falls back to Weapon so the worn-item panel always has a type to show when the panel
		// opens.
		if (this.selectedEquipType == EEquipItemType.None)
		{
			this.selectedEquipType = EEquipItemType.Weapon;
		}
		this.equipedInfo.selectState.SetActive("SelectOff");
		this.equipedInfo.Setup(Root.Instance.UserInfo.GetEquipItemByCharacterKey(this.uiCharDetailInfo.GetCharInfo().Key, this.selectedEquipType), false);
		this.invenInfo.Reset();
		this.btnEnchant.SetActive(false);
		this.btnEquip.SetActive(false);
		this.btnSell.SetActive(false);
		this.btnEquipUpgrade.SetActive(false);
		this.btnUnEquip.SetActive(false);
		this.btnJewel.SetActive(false);
		// Stops the button grid from repositioning while the buttons are hidden one by one.
		if (this.btnUnEquip.transform.parent != null)
		{
			UIGrid component = this.btnEnchant.transform.parent.GetComponent<UIGrid>();
			if (component != null)
			{
				component.skipReposition = true;
			}
		}
		// Each listener here has a matching RemoveListener in OnDisable with the same event name
		// and method. Keep the two lists in step, or a disabled panel keeps getting events.
		Messenger<CharInfo>.AddListener("OnRefreshEquipSlot", new Callback<CharInfo>(this.RefreshSlot));
		Messenger<InvenItem>.AddListener("OnRefreshInvenItem", new Callback<InvenItem>(this.OnRefreshInvenItem));
		Messenger.AddListener("OnRefreshDetailInfo", new Callback(this.RefreshDetailInfo));
		Messenger.AddListener("OnResetEquipedDetailInfo", new Callback(this.OnResetEquipedDetailInfo));
		Messenger.AddListener("OnResetInvenDetailInfo", new Callback(this.OnResetInvenDetailInfo));
		Messenger.AddListener("OnEquipTween", new Callback(this.OnEquipTween));
	}

	private void OnDisable()
	{
		Messenger<CharInfo>.RemoveListener("OnRefreshEquipSlot", new Callback<CharInfo>(this.RefreshSlot));
		Messenger<InvenItem>.RemoveListener("OnRefreshInvenItem", new Callback<InvenItem>(this.OnRefreshInvenItem));
		Messenger.RemoveListener("OnRefreshDetailInfo", new Callback(this.RefreshDetailInfo));
		Messenger.RemoveListener("OnResetEquipedDetailInfo", new Callback(this.OnResetEquipedDetailInfo));
		Messenger.RemoveListener("OnResetInvenDetailInfo", new Callback(this.OnResetInvenDetailInfo));
		Messenger.RemoveListener("OnEquipTween", new Callback(this.OnEquipTween));
	}

	private void OnRefreshInvenItem(InvenItem info)
	{
		// Only equipment pieces count; any other input, null included, leaves tab and selection
		// unchanged.
		if (info is EquipItem && info.isEquipment)
		{
			CharInfo charInfo = this.uiCharDetailInfo.GetCharInfo();
			// GetTYPE() - 1 is the Basic slot index for the item's type. If the Extension tab is
			// shown but that type's extension slot is closed, both panels are deselected and the
			// view goes back to Basic.
			if (this.currentEquipSlotTab == UIItemEquip.EquipSlot.Extension && !charInfo.IsOpenEquipmentSlot((int)((info as EquipItem).data.GetTYPE() - 1u)))
			{
				this.equipedInfo.selectState.SetActive("SelectOff");
				this.invenInfo.selectState.SetActive("SelectOff");
				this.ChangeEquipSlotTab(UIItemEquip.EquipSlot.Basic);
			}
			else if (charInfo.IsOpenEquipmentSlot((int)((info as EquipItem).data.GetTYPE() - 1u)))
			{
				// With the extension slot open, a filled Basic slot and an empty extension slot
				// (index + 3) move the view to Extension. An empty Basic slot moves it to Basic.
				// When both are filled, the tab stays as it is.
				if (charInfo.GetEquipItemBySlotNo((int)((info as EquipItem).data.GetTYPE() - 1u)) != null)
				{
					if (charInfo.GetEquipItemBySlotNo((int)((info as EquipItem).data.GetTYPE() - 1u + 3u)) == null)
					{
						this.ChangeEquipSlotTab(UIItemEquip.EquipSlot.Extension);
					}
				}
				else
				{
					this.ChangeEquipSlotTab(UIItemEquip.EquipSlot.Basic);
				}
			}
			// Non-forced, so a checkbox that is already checked is not set again.
			this.ChangeEquipSlotType((EEquipItemType)(info as EquipItem).data.GetTYPE(), false);
		}
	}

	public void ChangeEquipSlotType(EEquipItemType type, bool force)
	{
		if (type == EEquipItemType.None)
		{
			// optionCanBeNone is lifted only for the assignment, so each checkbox can be unchecked
			// and the group then needs a checked box again.
			for (int i = 0; i < this.uiCurrentTabEquipSlot.Length; i++)
			{
				UICheckbox component = this.uiCurrentTabEquipSlot[i].gameObject.GetComponent<UICheckbox>();
				component.optionCanBeNone = true;
				component.isChecked = false;
				component.optionCanBeNone = false;
			}
			this.selectedEquipType = type;
			// No slot is chosen, so slot frames are not repainted and only the detail panels and
			// buttons are updated.
			this.RefreshDetailInfo();
			return;
		}
		UICheckbox selectedCheckbox = this.uiCurrentTabEquipSlot[(int)(type - EEquipItemType.Weapon)].GetComponent<UICheckbox>();
		// force re-checks a box that is already checked so its checkbox logic runs again.
		if (!selectedCheckbox.isChecked || force)
		{
			selectedCheckbox.optionCanBeNone = true;
			selectedCheckbox.isChecked = true;
			selectedCheckbox.optionCanBeNone = false;
		}
		this.selectedEquipType = type;
		CharInfo charInfo = this.uiCharDetailInfo.GetCharInfo();
		this.RefreshSlot(charInfo);
	}

	private void RefreshSlot(CharInfo info)
	{
		if (info == null)
		{
			return;
		}
		for (EEquipItemType eEquipItemType = EEquipItemType.Weapon; eEquipItemType < EEquipItemType.Max; eEquipItemType++)
		{
			int slotIndex = (int)(eEquipItemType - EEquipItemType.Weapon);
			// Basic slots always count as open. Extension slots depend on the character's unlock
			// state for that index.
			bool isSlotOpen = this.currentEquipSlotTab != UIItemEquip.EquipSlot.Extension || info.IsOpenEquipmentSlot(slotIndex);
			EquipItem equipItemByCharacterKey = Root.Instance.UserInfo.GetEquipItemByCharacterKey(info.Key, slotIndex + ((this.currentEquipSlotTab != UIItemEquip.EquipSlot.Extension) ? 0 : 3));
			if (equipItemByCharacterKey != null)
			{
				this.equipItem[slotIndex] = equipItemByCharacterKey;
				// The frame's GameObject is renamed to the item key, which ties the frame to the
				// item it shows.
				this.uiCurrentTabEquipSlot[slotIndex].gameObject.name = this.equipItem[slotIndex].key.ToString();
				if (NavigateHelper.UpgradeIsPossibleOneDepth(this.equipItem[slotIndex].id, this.equipItem[slotIndex].EnchantCount))
				{
					this.uiCurrentTabEquipSlot[slotIndex].Setup(this.equipItem[slotIndex], UIItemFrame.EStateCurrent.Upgradable, false);
				}
				else
				{
					this.uiCurrentTabEquipSlot[slotIndex].Setup(this.equipItem[slotIndex], UIItemFrame.EStateCurrent.Normal, false);
				}
			}
			else if (isSlotOpen)
			{
				this.equipItem[slotIndex] = null;
				// Turns the slot index back into a type value: index 0 gives 1, and indexes of 3
				// or more have 2 taken off, so 3 also gives 1.
				EEquipItemType equipType = (slotIndex >= 3) ? ((EEquipItemType)(slotIndex - 2)) : ((EEquipItemType)(slotIndex + 1));
				if (NavigateHelper.EquipPossible(equipType))
				{
					// An empty open slot uses the Upgradable look when EquipPossible approves the
					// type, as a hint that something could go there.
					this.uiCurrentTabEquipSlot[slotIndex].Reset(UIItemFrame.EStateCurrent.Upgradable);
				}
				else
				{
					this.uiCurrentTabEquipSlot[slotIndex].Reset(UIItemFrame.EStateCurrent.Empty);
				}
			}
			else
			{
				this.equipItem[slotIndex] = null;
				// A closed extension slot clears its cache entry, so RefreshDetailInfo and
				// selectedEquipKey see nothing there.
				this.uiCurrentTabEquipSlot[slotIndex].Reset(UIItemFrame.EStateCurrent.Locked);
			}
		}
		this.RefreshDetailInfo();
	}

	private void RefreshDetailInfo()
	{
		this.uiItem.uiItemExpBarState.SetActive("Func");
		// Any type outside Weapon..Accessory, including None, hides every worn-item button.
		if (this.selectedEquipType <= EEquipItemType.None || this.selectedEquipType > EEquipItemType.Accessory)
		{
			this.equipedInfo.selectState.SetActive("SelectOff");
			this.equipedInfo.Reset();
			this.btnEnchant.SetActive(false);
			this.btnEquipUpgrade.SetActive(false);
			this.btnUnEquip.SetActive(false);
			this.btnJewel.SetActive(false);
		}
		else if (this.equipItem[(int)(this.selectedEquipType - EEquipItemType.Weapon)] != null)
		{
			this.equipedInfo.selectState.SetActive("SelectOn");
			this.uiCharDetailInfo.SelectedEquipItem = this.equipItem[(int)(this.selectedEquipType - EEquipItemType.Weapon)];
			this.equipedInfo.Setup(this.equipItem[(int)(this.selectedEquipType - EEquipItemType.Weapon)], true);
			// Enchant and upgrade stay hidden once the item is at its maximum count; unequip and
			// jewel are shown for any worn item.
			this.btnEnchant.SetActive(!this.uiCharDetailInfo.SelectedEquipItem.IsMaxEnchantCount);
			this.btnEquipUpgrade.SetActive(!this.uiCharDetailInfo.SelectedEquipItem.IsMaxUpgradeCount);
			this.btnUnEquip.SetActive(true);
			this.btnJewel.SetActive(true);
		}
		else
		{
			this.equipedInfo.selectState.SetActive("Empty");
			// The cache entry is null on this branch, so the shared selected item is cleared.
			this.uiCharDetailInfo.SelectedEquipItem = this.equipItem[(int)(this.selectedEquipType - EEquipItemType.Weapon)];
			this.equipedInfo.Reset();
			this.btnEnchant.SetActive(false);
			this.btnEquipUpgrade.SetActive(false);
			this.btnUnEquip.SetActive(false);
			this.btnJewel.SetActive(false);
		}
		if (this.uiInven.selectedItem != null)
		{
			this.invenInfo.selectState.SetActive("SelectOn");
			this.uiInven.selectedItem.SetUI(this.invenInfo);
			// Equip and sell need a valid slot selection as well as a selected inventory item.
			this.btnEquip.SetActive(this.selectedEquipType > EEquipItemType.None && this.selectedEquipType <= EEquipItemType.Accessory);
			this.btnSell.SetActive(this.selectedEquipType > EEquipItemType.None && this.selectedEquipType <= EEquipItemType.Accessory);
			DataEquipment byID = DataEquipment.GetByID(this.uiInven.selectedItem.id);
			if (byID != null)
			{
				// Inventory upgrade is hidden when there is no upgrade target or the grade is 5.
				// If the data lookup fails, the button keeps its last state.
				if (byID.GetUPGRADE_ITEM_ID() == null || (ulong)byID.GetGRADE() == 5uL)
				{
					this.btnInvenUpgrade.SetActive(false);
				}
				else
				{
					this.btnInvenUpgrade.SetActive(true);
				}
			}
		}
		else
		{
			this.invenInfo.selectState.SetActive("SelectOff");
			this.invenInfo.Reset();
			this.btnEquip.SetActive(false);
			this.btnSell.SetActive(false);
			this.btnInvenUpgrade.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the worn-item panel and its buttons but leaves the slot cache and selection alone.
	/// </summary>
	private void OnResetEquipedDetailInfo()
	{
		this.invenInfo.selectState.SetActive("SelectOff");
		this.equipedInfo.Reset();
		this.btnEnchant.SetActive(false);
		this.btnEquipUpgrade.SetActive(false);
		this.btnUnEquip.SetActive(false);
		this.btnJewel.SetActive(false);
	}

	/// <summary>
	/// Clears only the inventory panel and its equip and sell buttons.
	/// </summary>
	private void OnResetInvenDetailInfo()
	{
		this.invenInfo.Reset();
		this.btnEquip.SetActive(false);
		this.btnSell.SetActive(false);
	}

	/// <summary>
	/// Does not repaint slots by itself. Callers such as OnRefreshInvenItem then call
	/// ChangeEquipSlotType, which runs RefreshSlot.
	/// </summary>
	public void ChangeEquipSlotTab(UIItemEquip.EquipSlot tab)
	{
		this.currentEquipSlotTab = tab;
		if (tab == UIItemEquip.EquipSlot.Extension)
		{
			for (int i = 0; i < this.uiCurrentTabEquipSlot.Length; i++)
			{
				this.uiCurrentTabEquipSlot[i] = this.uiEquipSlot[i + 3];
			}
		}
		else
		{
			for (int j = 0; j < this.uiCurrentTabEquipSlot.Length; j++)
			{
				this.uiCurrentTabEquipSlot[j] = this.uiEquipSlot[j];
			}
		}
		CharInfo charInfo = this.uiCharDetailInfo.GetCharInfo();
		// A selection kept on a closed extension slot is dropped, and listeners are told to clear
		// their highlight. With DONT_REQUIRE_LISTENER the broadcast works even when nobody
		// listens.
		if (tab == UIItemEquip.EquipSlot.Extension && this.selectedEquipType != EEquipItemType.None && !charInfo.IsOpenEquipmentSlot((int)(this.selectedEquipType - EEquipItemType.Weapon)))
		{
			this.ChangeEquipSlotType(EEquipItemType.None, false);
			Messenger<EEquipItemType>.Broadcast("OnHighlightEquip", EEquipItemType.None, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	private void OnEquipTween()
	{
		this.equipTween.SetActive(true);
	}

	private void OnClickEquip(GameObject go)
	{
		if (this.uiInven.selectedItem == null)
		{
			Debug.LogError("selected Item is Null");
			return;
		}
		if (GameHelper.GetGoodsTypeByID(this.uiInven.selectedItem.id) != EGoodsType.Equipment)
		{
			Debug.LogError(this.uiInven.selectedItem.GetNAME() + " : selected Item is not Equipment");
			return;
		}
		// The item's type must equal the slot number + 1 on Basic or the slot number + 1 - 3 on
		// Extension. For example, slot 4 on Extension accepts type 2.
		if (DataEquipment.GetByID(this.uiInven.selectedItem.id).GetTYPE() == this.equipSlotIndex + 1 || DataEquipment.GetByID(this.uiInven.selectedItem.id).GetTYPE() == this.equipSlotIndex + 1 - 3)
		{
			// For slot number 2 or 5, the matching third slot on the other tab is checked: Basic
			// slot 2 looks at 5, and Extension slot 5 looks at 2.
			if (this.equipSlotIndex + 1 == 3 || this.equipSlotIndex + 1 - 3 == 3)
			{
				int num = 2;
				EquipItem equipItemByCharacterKey = Root.Instance.UserInfo.GetEquipItemByCharacterKey(this.uiCharDetailInfo.GetCharInfo().Key, num + ((this.currentEquipSlotTab != UIItemEquip.EquipSlot.Extension) ? 3 : 0));
				if (equipItemByCharacterKey != null)
				{
					EEquipItemSubType wornSubType = (EEquipItemSubType)equipItemByCharacterKey.data.GetSUB_TYPE();
					EEquipItemSubType selectedSubType = (EEquipItemSubType)DataEquipment.GetByID(this.uiInven.selectedItem.id).GetSUB_TYPE();
					// The same sub-type in both third slots is refused with a message box and
					// nothing is equipped.
					if (wornSubType == selectedSubType)
					{
						MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_EQUIPITEM_EQUIP_EXEPTION_0", "CONFIRM", null, string.Empty);
						return;
					}
				}
			}
			// The inventory item equips itself into the absolute slot number. Panels update later
			// through the refresh events.
			this.uiInven.selectedItem.Equip(this.uiCharDetailInfo.GetCharInfo().Key, this.equipSlotIndex);
		}
		else
		{
			Debug.LogError(this.uiInven.selectedItem.GetNAME() + " current slot type is deferent equip type ");
		}
	}

	/// <summary>
	/// Basic maps to frames and slot numbers 0..2, and Extension maps to 3..5.
	/// </summary>
	public enum EquipSlot
	{
		Basic,
		Extension
	}
}
