/*
 * Invites a user to a raid by nickname. OnClickSearch validates the typed name, requires a free
 * raid slot and a user not yet invited, then asks the server to find the user. The callback sends
 * a chat invite, adds an invite slot to the raid and shows a success box whose confirm closes this
 * popup.
 */
using System.Collections;
using UnityEngine;

public class UISearchPopup : MonoBehaviour
{
	public UIInvitePopup		uiInvitePopup;

	public UILabel				labelID;

	void OnEnable()
	{
		labelID.text = string.Empty;
	}

	void OnClickSearch(GameObject go)
	{
		// The checks run in order: name format first, then a free slot (failure closes both
		// popups), then duplicates (failure keeps the popup open and clears the text).
		if(!GameHelper.CheckNickName(labelID.text))
			return;

		if(!uiInvitePopup.uiRaid.IsEmptySlot())
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_INVITE_FULL", "CONFIRM", null);

			// 팝업 창을 닫는다.
			uiInvitePopup.gameObject.SetActive(false);
			gameObject.SetActive(false);
			return;
		}

		if(!uiInvitePopup.uiRaid.CanInviteUser(labelID.text))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_INVITE_ALREADY", "CONFIRM", null);

			// 창을 닫지 않는다.
			labelID.text = string.Empty;
			return;
		}

		NetworkManager.Instance.Call(OnNetworkCallback_FindUser,
                                             "UserService.findUser", 
                                             (int)ESearchUserType.ES_Nickname, 
                                             labelID.text);
	}

    void OnNetworkCallback_FindUser(Hashtable result)
	{
        // The key arrives as a string and is parsed. labelID.text still holds the searched name
        // here and is only cleared after the invite is sent.
        uint userKey			= uint.Parse((string)result["userKey"]);		
		NetworkManager.ChatInterface.SendInviteUser( userKey, labelID.text, UIRaid.DungeonID, UIRaid.ChannelID );
				
		uiInvitePopup.uiRaid.AddInviteSlot(userKey, labelID.text);

		// 창을 닫지 않는다.
		//  했으나 이후 정책이 바뀜으로써 닫음으로 변경
		labelID.text = string.Empty;
		MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_INVITE_SUCCESS", "CONFIRM", new MessageBox.buttonDelegate(OnMessageBoxCallback_Invite));			
    }

	// 초대 성공 후 창을 닫기위해 action을 전달한다.
	void OnMessageBoxCallback_Invite(int buttonIndex, string data)
	{		
		// 팝업 창을 닫는다.
		gameObject.SetActive(false);
	}
}
