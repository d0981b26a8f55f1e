/*
 * On enable it shows the selected character and, when its data names an upgrade, the resulting
 * character; otherwise the result frame is empty. The server's reply puts the new characterID on
 * the same CharInfo, switches the unit screen to UPGRADE_RESULT and runs the result popup as a
 * coroutine on this component.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The unit screen's upgrade page: the selected character and the form it upgrades into.
/// </summary>
public class UIUpgrade : UIManager
{
	public UIUnit uiUnit;
	public UICharacterFrameMid uiTargetCharacterFrame;
	public UICharacterFrameMid uiResultCharacterFrame;

	void OnEnable()
	{
		CharInfo target = uiUnit.SelectedCharacterInfo;
		uiTargetCharacterFrame.SetPlayerCharacterKey((int)target.ID, (int)target.Key, target.Level, target.LvEnchant, target.ultimate);

		DataActor result = target.CharacterData.GetUPGRADE_CHAR_ID();
		if (result != null)
		{
			uiResultCharacterFrame.SetCharacterID((int)result.GetID());
		}
		else
		{
			uiResultCharacterFrame.Reset();
		}
	}

	void OnClickUpgrade(GameObject go)
	{
		NetworkManager.Instance.Call(OnNetworkCallback_UpgradeCharacter, "CharacterService.upgradeCharacter", uiUnit.SelectedCharacterInfo.Key);
	}

	void OnNetworkCallback_UpgradeCharacter(Hashtable data)
	{
		CharInfo target = uiUnit.SelectedCharacterInfo;
		// The value is unboxed as long before the cast to uint, since the boxed reply value must
		// be a long for this to work.
		target.ID = (uint)(long)data["characterID"];

		Messenger<UIUnit.State>.Broadcast("OnChangeState", UIUnit.State.UPGRADE_RESULT);
		StartCoroutine(uiUnit.uiResultPopup.SetResultPopup(0f, target.Key, UIResultPopup.EType.Upgrade));
	}
}
