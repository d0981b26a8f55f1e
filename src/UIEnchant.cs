using System.Collections;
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
		UIManagerHelper.SetCharacterFrameLow(uiTargetCharacterFrame.gameObject, targetCharacterInfo);
		labelCount.text = "0";
	}

	void OnDisable()
	{
		Messenger<CharInfo>.RemoveListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		keyGroup.Clear();
	}

	/// <summary>
	/// The target itself, characters in a deck and liked ones cannot be used up, nor more than
	/// take the target to its last enchant.
	/// </summary>
	public bool CanBeMaterial(CharInfo charInfo)
	{
		if (charInfo.Key == targetCharacterInfo.Key)
			return false;

		if (!keyGroup.Contains(charInfo.Key) && keyGroup.Count >= GameHelper.GameExtraInfoFromArrayList<int>("maxes", "characterEnchantCountByGrade", targetCharacterInfo.CharacterData.GetGRADE()) - targetCharacterInfo.LvEnchant)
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

	void OnClickEnchant(GameObject go)
	{
		if (keyGroup.Count == 0)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_SELECT_MATERIAL", "CONFIRM");
			return;
		}
		NetworkManager.Instance.Call(OnNetworkCallback_EnchantCharacter, "CharacterService.enchantCharacter", targetCharacterInfo.Key, string.Join(",", keyGroup));
	}

	void OnNetworkCallback_EnchantCharacter(Hashtable data)
	{
		int before = targetCharacterInfo.LvEnchant;
		targetCharacterInfo.LvEnchant = (int)(long)data["enchantCount"];

		//재료로 쓰인 캐릭터 제거.
		foreach (uint key in keyGroup)
		{
			Root.Instance.UserInfo.RemoveCharInfoByKey(key);
		}
		keyGroup.Clear();
		labelCount.text = "0";
		uiUnit.SelectedCharacterInfo = targetCharacterInfo;
		UIManagerHelper.SetCharacterFrameLow(uiTargetCharacterFrame.gameObject, targetCharacterInfo);

		Messenger<UIUnit.State>.Broadcast("OnChangeState", UIUnit.State.ENCHANT_RESULT);
		StartCoroutine(uiUnit.uiResultPopup.SetResultPopup(0f, targetCharacterInfo.Key, UIResultPopup.EType.Enchant, targetCharacterInfo.LvEnchant > before));
	}
}
