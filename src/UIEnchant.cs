using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The unit screen's enchant page: the character selected when it opens is the target, the
/// characters picked in the inventory after that are its materials (keyGroup).
/// </summary>
public class UIEnchant : UIManager
{
	public UIUnit uiUnit;
	public UICharacterFrameLow uiTargetCharacterFrame;
	public UILabel labelCount;

	public List<uint> keyGroup = new List<uint>();

	CharInfo targetCharacterInfo;

	void OnEnable()
	{
		targetCharacterInfo = uiUnit.SelectedCharacterInfo;
		keyGroup.Clear();
		Messenger<CharInfo>.AddListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
		uiTargetCharacterFrame.Setup(targetCharacterInfo.ID, targetCharacterInfo.Level, targetCharacterInfo.LvEnchant, targetCharacterInfo.ultimate, targetCharacterInfo);
		labelCount.text = "0";
	}

	void OnDisable()
	{
		Messenger<CharInfo>.RemoveListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		keyGroup.Clear();
	}

	/// <summary>
	/// The target itself, characters in a deck and liked ones cannot be used up.
	/// </summary>
	public bool CanBeMaterial(CharInfo charInfo)
	{
		if (charInfo.Key == targetCharacterInfo.Key)
			return false;

		if (Root.Instance.UserInfo.IsSettingDeck(charInfo))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_MATERIAL_INDECK", "CONFIRM");
			return false;
		}
		return !GameDataManager.Instance.IsLike(charInfo.Key);
	}

	void OnSelectedInventoryCharacter(CharInfo charInfo)
	{
		if (!keyGroup.Remove(charInfo.Key))
		{
			keyGroup.Add(charInfo.Key);
		}
		labelCount.text = keyGroup.Count.ToString();
	}
}
