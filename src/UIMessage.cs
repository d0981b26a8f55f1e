/*
 * Popup for a one-to-one message with an ally, shown in one of two modes set through popupType
 * before enabling. In recv mode it shows a received mail's sender and text, and its confirm button
 * acts as reply by switching to send mode and redrawing. In send mode it takes text from an input
 * field and sends it through MailService.sendPresentToAlly. allyInfo must be set for sending, the
 * confirm button is hidden when it is null, and the popup closes when the server answers a send.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections;

public class UIMessage : UIManager
{
	public enum PopupType
	{
		none,
		
		send,	//보낼 때
		
		recv,	//받았을 때
	}

	public AllyInfo allyInfo { get; set; }
	public MailInfo mailInfo { get; set; }
	
	public PopupType popupType { get; set; }



	public override void Awake( )
	{
		base.Awake( );
	}

	void OnEnable( )
	{
		RefreshLabels( );
	}
	
	void RefreshLabels()
	{
		// The input field is enabled only in send mode, so received text cannot be edited.
		UISprite objTypeSquare = GetSprite("TypeSquare");
		if(objTypeSquare != null)
			objTypeSquare.GetComponent<UIInput>().enabled = ( popupType == PopupType.send ? true : false );

		if( popupType == PopupType.send )
		{
			GameObjectHelper.Search(transform, "labelTitle").GetComponent<UILabel>().text = "TO. " + allyInfo.Nickname;
			objTypeSquare.GetComponent<UIInput>().defaultText = Localization.instance.Get("UI_LABEL_MESSAGE_NOTIFY");
			// The message label starts out showing the input's default prompt; OnClickConfirm
			// relies on this to detect a message the player never wrote.
			GameObjectHelper.Search(transform, "labelChattingMsg").GetComponent<UILabel>().text = objTypeSquare.GetComponent<UIInput>().defaultText;
		}else if( popupType == PopupType.recv )
		{
			GameObjectHelper.Search(transform, "labelTitle").GetComponent<UILabel>().text = "FROM. " + mailInfo.sendUserNick;
			GameObjectHelper.Search(transform, "labelChattingMsg").GetComponent<UILabel>().text = mailInfo.message;
		}

		GameObject objConfirm = GetButton("Confirm");
		if(objConfirm != null)
		{
			if( popupType == PopupType.send )
				GetLabel("Name", objConfirm).text = Localization.instance.Get("UI_LABEL_MESSAGE_SEND");
			else		
				GetLabel("Name", objConfirm).text = Localization.instance.Get("UI_LABEL_MESSAGE_REPLY");
			
			// With no ally there is no one to send or reply to, so the button is hidden in both
			// modes.
			objConfirm.SetActive(allyInfo != null ? true : false);
		}
	}
	
	void OnClickConfirm ( GameObject go )
	{
		if( popupType == PopupType.send )
		{
			string chatMessage = GameObjectHelper.Search(transform, "labelChattingMsg").GetComponent<UILabel>().text;

			string szDefaultText = string.Empty;
			
			UISprite objTypeSquare = GetSprite("TypeSquare");
			if(objTypeSquare != null)
			{
				szDefaultText = objTypeSquare.GetComponent<UIInput>().defaultText;
			}
			
			// A message equal to the default prompt counts as unwritten and brings up a notice box
			// instead of a send.
			if(chatMessage != szDefaultText)
			{
                // Sending is blocked once the player's ally points reach the server's
                // maxes.allyPoint cap. The failure text nests a colored ally-point phrase inside
                // the full error template.
                if (Root.Instance.UserInfo.AllyPoint >= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "allyPoint"))
                {
                    string msg = string.Format(Localization.instance.Get("MSG_ALLYPOINT_COLOR"), Localization.instance.Get("MSG_ALLYPOINT"));
                    msg = string.Format(Localization.instance.Get("MSG_CONFIRM_MAIL_FAILED_TO_FULL"), msg);
                    MessageBoxHelper.ShowMessageBox_OneButton(Localization.instance.Get("ALERT"), msg, Localization.instance.Get("CONFIRM"));
                    return;
                }

                string szTitle = Localization.instance.Get("UI_LABEL_MESSAGE_TITLE");
                // Sends the ally's key, two zero arguments, the localized title and the typed
                // text.
                NetworkManager.Instance.Call(OnNetworkCallback_SendPresentToAlly, "MailService.sendPresentToAlly", allyInfo.Key, 0, 0, szTitle, chatMessage);
			}
			else
			{
				//show messagebox like '1 concede messagebox'
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "UI_LABEL_MESSAGE_NOTIFY", "CONFIRM");
			}
		}else if(popupType == PopupType.recv)
		{
			// Replying reuses the same popup: the mode flips to send, and RefreshLabels redraws
			// the title as 'TO.' plus the ally's nickname and resets the input prompt.
			popupType = PopupType.send;
			RefreshLabels();
		}
	}

	void OnNetworkCallback_SendPresentToAlly(Hashtable result)
	{
		// A result above zero counts as success. The popup is closed after every reply, and no
		// message is shown when the result is not positive.
		if(int.Parse(result["result"].ToString()) > 0)
		{
			//succeeded
			
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_SEND_MAIL_SUCCEEDED", "CONFIRM");
		}
		
		gameObject.SetActive(false);
	}
}
