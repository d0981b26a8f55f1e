using UnityEngine;

/// <summary>
/// The character window: the character's card and values, its equipment (uiItemEquip) and the item
/// inventory (uiInventory). The "Edit" part, where items are changed, shows only for the player's
/// own characters.
/// </summary>
public class UICharacterDetailInfo : UIManager
{
	public enum ESideInfo
	{
		Info,
	}

	public UIItemInventory uiInventory;
	public UIItemEquip uiItemEquip;
	public UICharacterFrameMid characterFrame;
	public XSUIState sideState;
	public UILabel labelName;
	public UILabel labelLevel;
	public UILabel labelAttack;

	CharInfo charInfo;

	public EquipItem SelectedEquipItem { get; set; }

	public CharInfo GetCharInfo()
	{
		return charInfo;
	}

	public void SetChar(CharInfo info, bool editable, ESideInfo side = ESideInfo.Info)
	{
		charInfo = info;
		SelectedEquipItem = null;
		GetControlGameObject("Edit").SetActive(editable);
		sideState.SetActive(side.ToString());
		if (gameObject.activeInHierarchy)
		{
			Refresh();
		}
	}

	void OnEnable()
	{
		Messenger.AddListener("OnRefreshAllItemSlot", Refresh);
	}

	/// <summary>
	/// Shown on top; refreshed on the next frame, once its parts, enabled after it, listen.
	/// </summary>
	void OnTopPosition()
	{
		Invoke("Refresh", 0f);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnRefreshAllItemSlot", Refresh);
	}

	public void Refresh()
	{
		if (charInfo == null)
			return;

		labelName.text = charInfo.Name;
		labelLevel.text = string.Format("Lv.{0}/{1}", charInfo.Level, charInfo.CharacterData.GetMAX_LEVEL());
		labelAttack.text = charInfo.GetAttackPower().ToString();
		characterFrame.SetPlayerCharacterKey((int)charInfo.ID, (int)charInfo.Key, charInfo.Level, charInfo.LvEnchant, charInfo.ultimate);
		Messenger<CharInfo>.Broadcast("OnRefreshEquipSlot", charInfo, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Shows again the equipment slot slotNo (0-2 basic, 3-5 extension) after its item changed.
	/// </summary>
	public void RefreshSelectedItemSlot(int slotNo)
	{
		uiItemEquip.ChangeEquipSlotTab(slotNo < 3 ? UIItemEquip.EquipSlot.Basic : UIItemEquip.EquipSlot.Extension);
		Messenger<CharInfo>.Broadcast("OnRefreshEquipSlot", charInfo, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
