using UnityEngine;

/// <summary>
/// One reward chest after a raid: the party member who picked it and, once opened, the item
/// inside. The state shows the child "Close" until OpenChest shows "Open".
/// </summary>
public class UIRaidReward : MonoBehaviour
{
	public UILabel labelNickName;
	public XSUIState state;

	private int selectedUserKey;

	/// <summary>
	/// The user key of the member who picked this chest, 0 for none.
	/// </summary>
	public int SelectedUserKey
	{
		get { return selectedUserKey; }
		set
		{
			selectedUserKey = value;
			UIRaid.RaidPartyInfo info = GameDataManager.Instance.GetRaidInfo().GetRaidPartyInfo(value);
			labelNickName.text = (info != null) ? info.nickName : string.Empty;
		}
	}

	void OnEnable()
	{
		SelectedUserKey = 0;
		state.SetActive("Close");
	}

	public void OpenChest(uint itemID, int value)
	{
		GameObject open = state.SetActive("Open");
		open.GetComponentInChildren<UIItemFrame>(true).Setup(itemID, value, UIItemFrame.EStateCurrent.Normal, false);
	}
}
