/*
 * Takes the unit screen's selected character as the target when shown, clears the material and
 * listens for inventory picks until hidden. Each pick becomes the material, unless it is the
 * target itself. Ultimate sends both keys to the server. The reply updates the target's ultimate
 * count, removes the material, refreshes the inventory and moves the unit screen to its result
 * state.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The unit screen's ultimate page: the character selected when it opens is the target, the one
/// picked in the inventory after that is the material.
/// </summary>
public class UIUltimate : UIManager
{
	public UIUnit uiUnit;
	public UICharacterFrameLow uiTargetCharacterFrame;
	public UICharacterFrameLow uiMaterialCharacterFrame;

	public CharInfo material;

	/// <summary>
	/// Read only in OnEnable, so a new selection on the unit screen takes effect when the page
	/// reopens.
	/// </summary>
	CharInfo targetCharacterInfo;

	void OnEnable()
	{
		targetCharacterInfo = uiUnit.SelectedCharacterInfo;
		material = null;
		Messenger<CharInfo>.AddListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
		RefreshCharacterFrames();
	}

	void OnDisable()
	{
		Messenger<CharInfo>.RemoveListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
		material = null;
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnSelectedInventoryCharacter(CharInfo charInfo)
	{
		// Picking the target again clears the material, so a character is never sent as its own
		// material.
		material = (charInfo.Key == targetCharacterInfo.Key) ? null : charInfo;
		RefreshCharacterFrames();
	}

	void RefreshCharacterFrames()
	{
		UIManagerHelper.SetCharacterFrameLow(uiTargetCharacterFrame.gameObject, targetCharacterInfo);
		UIManagerHelper.SetCharacterFrameLow(uiMaterialCharacterFrame.gameObject, material);
	}

	void OnClickUltimate(GameObject go)
	{
		if (material == null)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_SELECT_MATERIAL", "CONFIRM");
			return;
		}
		NetworkManager.Instance.Call(OnNetworkCallback_UltimateCharacter, "CharacterService.ultimateCharacter", targetCharacterInfo.Key, material.Key);
	}

	void OnNetworkCallback_UltimateCharacter(Hashtable data)
	{
		// The value arrives boxed as long, so it is unboxed as long before narrowing; a direct int
		// cast would throw.
		targetCharacterInfo.ultimate = (int)(long)data["ultimateCount"];
		Root.Instance.UserInfo.RemoveCharInfoByKey((uint)(long)data["materialKey"]);

		// The candidates are rebuilt while still in material selection, so the used material leaves the list.
		Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);
		RefreshCharacterFrames();

		Messenger<UIUnit.State>.Broadcast("OnChangeState", UIUnit.State.ULTIMATE_RESULT);
	}
}
