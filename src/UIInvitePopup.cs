/*
 * On enable it clears the list and asks the chat server which of the player's allies are online;
 * each OnOnlineAllyKeys reply rebuilds the list. The invite handler finds the ally again from the
 * clicked button's parent name. It checks that the raid has a free slot and that the name can
 * still be invited, then sends the invite and reserves a slot in UIRaid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The invitation popup of the raid party: the allies online now, each with an invite button, and
/// the nickname search (UISearchPopup).
/// </summary>
public class UIInvitePopup : MonoBehaviour
{
	public UIRaid uiRaid;
	public XSUIList listAlly;
	public GameObject searchPopup;

	void OnEnable()
	{
		// The listener is added before the request is sent, so the reply has a receiver.
		Messenger<List<uint>>.AddListener("OnOnlineAllyKeys", OnOnlineAllyKeys);

		listAlly.ClearItems();
		NetworkManager.ChatInterface.SendGetOnlineAllies(Root.Instance.UserInfo.GetMyAllyKeys());
	}

	void OnDisable()
	{
		Messenger<List<uint>>.RemoveListener("OnOnlineAllyKeys", OnOnlineAllyKeys);
	}

	/// <summary>
	/// One item an ally, named after his user key.
	/// </summary>
	void OnOnlineAllyKeys(List<uint> onlineAllyKeys)
	{
		listAlly.ClearItems();
		foreach (uint key in onlineAllyKeys)
		{
			AllyInfo ally = Root.Instance.UserInfo.GetAlly(key);
			// Keys that no longer match an ally of this user are skipped.
			if (ally == null)
				continue;

			GameObject item = listAlly.AddItem(key.ToString(), gameObject);
			item.GetComponentInChildren<UILabel>().text = ally.Nickname;
		}
	}

	void OnClickInviteAlly(GameObject go)
	{
		// The button sits under the list item whose name is the ally key; a name that is not a
		// number makes uint.Parse throw.
		AllyInfo ally = Root.Instance.UserInfo.GetAlly(uint.Parse(go.transform.parent.name));
		if (ally == null)
			return;

		// A full party also closes the popup; an already invited name leaves it open.
		if (!uiRaid.IsEmptySlot())
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_INVITE_FULL", "CONFIRM");
			gameObject.SetActive(false);
			return;
		}

		if (!uiRaid.CanInviteUser(ally.Nickname))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_INVITE_ALREADY", "CONFIRM");
			return;
		}

		NetworkManager.ChatInterface.SendInviteUser(ally.Key, ally.Nickname, UIRaid.DungeonID, UIRaid.ChannelID);
		uiRaid.AddInviteSlot(ally.Key, ally.Nickname);
		MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_INVITE_SUCCESS", "CONFIRM");
	}

	void OnClickSearchUser(GameObject go)
	{
		searchPopup.SetActive(true);
	}

	void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
