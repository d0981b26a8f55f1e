/*
 * Shows the current deck in the deck frames and two marks for the selected character, refreshing
 * both on enable and each time the page comes back on top. The marks also refresh when a character
 * is picked in the inventory or a filled deck slot is clicked. The inventory-pick listener is
 * added on enable and removed on disable, so only the shown page reacts. Each mode button checks
 * uiUnit.SelectedCharacterInfo and, where allowed, broadcasts OnChangeState with a UIUnit state.
 */
using UnityEngine;

/// <summary>
/// The unit screen's first page: the current deck (deckFrames, one per slot), the marks of what the
/// selected character can do next, and the buttons into the unit screen's other modes.
/// </summary>
public class UIFormation : UIManager
{
	public UIUnit uiUnit;
	public UICharacterFrameLow[] deckFrames;
	public GameObject imgNavigationUpgrade;
	public GameObject imgNavigationItem;

	void OnEnable()
	{
		Messenger<CharInfo>.AddListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		RefreshDeck();
		RefreshNavigation();
	}

	void OnDisable()
	{
		Messenger<CharInfo>.RemoveListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
	}

	public void OnTopPosition()
	{
		RefreshDeck();
		RefreshNavigation();
	}

	public bool IsExistCharacterInCurrentDeck(CharInfo charInfo)
	{
		return indexInCurrentDeck(charInfo) >= 0;
	}

	/// <summary>
	/// The slot of the character in the current deck, -1 when it is not in it.
	/// </summary>
	public int indexInCurrentDeck(CharInfo charInfo)
	{
		CharInfo[] slots = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos();
		// A null slot or a null charInfo never matches, so an empty slot, or a null argument,
		// gives -1.
		return System.Array.FindIndex(slots, c => c != null && charInfo != null && c.Key == charInfo.Key);
	}

	public void RefreshNavigation()
	{
		CharInfo selected = uiUnit.SelectedCharacterInfo;
		// Each mark hides when nothing is selected, before the helper is asked.
		imgNavigationUpgrade.SetActive(selected != null && NavigateHelper.UpgradeIsPossibleCharacter(selected));
		imgNavigationItem.SetActive(selected != null && NavigateHelper.UpgradeIsPossibleCharacterEquip(selected));
	}

	void RefreshDeck()
	{
		DeckInfo deck = Root.Instance.UserInfo.GetCurrentDeckInfo();
		for (int i = 0; i < deckFrames.Length; i++)
		{
			UIManagerHelper.SetCharacterFrameLow(deckFrames[i].gameObject, deck.GetCharInfo(i));
		}
	}

	void OnSelectedInventoryCharacter(CharInfo charInfo)
	{
		RefreshNavigation();
	}

	/// <summary>
	/// A deck slot, named "DeckSlot" and its index, selects its character in the inventory.
	/// </summary>
	void OnClickDeckSlot(GameObject go)
	{
		// Only the last character of the name is read, as a digit: "DeckSlot2" gives '2' - '0' =
		// 2, so slot indexes must stay in 0-9.
		CharInfo charInfo = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfo(go.name[go.name.Length - 1] - '0');
		if (charInfo != null)
		{
			Messenger<uint>.Broadcast("OnSelectCharacterInDeck", charInfo.Key);
			RefreshNavigation();
		}
	}

	void OnClickItem(GameObject go)
	{
		if (uiUnit.SelectedCharacterInfo == null)
			return;

		// The Edit part shows only when the player is not visiting another user.
		UIWindowManager.Instance.GetUIWindowComponent<UICharacterDetailInfo>("CharacterDetailInfo").SetChar(uiUnit.SelectedCharacterInfo, !Root.IsVisitUser);
		UIWindowManager.Instance.OnShowUIWindow("CharacterDetailInfo");
	}

	void OnClickSell(GameObject go)
	{
		ChangeUnitState(UIUnit.State.SELL);
	}

	void OnClickEnchant(GameObject go)
	{
		// A character already at its last enchant does not open the enchant page.
		if (uiUnit.SelectedCharacterInfo != null && !uiUnit.SelectedCharacterInfo.IsMaxEnchant)
		{
			ChangeUnitState(UIUnit.State.ENCHANT_SELECT_MATERIAL);
		}
	}

	void OnClickCombine(GameObject go)
	{
		if (uiUnit.SelectedCharacterInfo != null && UICombine.CanBeMaterialFirst(uiUnit.SelectedCharacterInfo))
		{
			ChangeUnitState(UIUnit.State.COMBINE_SELECT_MATERIAL);
		}
	}

	void OnClickUpgrade(GameObject go)
	{
		if (uiUnit.SelectedCharacterInfo != null && NavigateHelper.UpgradeIsPossibleCharacter(uiUnit.SelectedCharacterInfo))
		{
			ChangeUnitState(UIUnit.State.UPGRADE_SELECT_MATERIAL);
		}
	}

	void OnClickSuperEnchant(GameObject go)
	{
		if (uiUnit.SelectedCharacterInfo != null)
		{
			ChangeUnitState(UIUnit.State.SUPERENCHANT_SELECT_MATERIAL);
		}
	}

	void OnClickUltimate(GameObject go)
	{
		if (uiUnit.SelectedCharacterInfo != null)
		{
			ChangeUnitState(UIUnit.State.ULTIMATE_SELECT_MATERIAL);
		}
	}

	void ChangeUnitState(UIUnit.State state)
	{
		// Unlike the other broadcasts in this code, this one passes no DONT_REQUIRE_LISTENER mode.
		Messenger<UIUnit.State>.Broadcast("OnChangeState", state);
	}
}
