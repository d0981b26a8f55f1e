/*
 * Finds a player by the nickname typed into the ID label and opens the shared AllyRequest popup
 * for that player.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIFindAlly : UIManager
{
	public override void Awake()
	{
		Debug.Log("UIFindAlly::Awake() : " + ((Listener != null) ? Listener.name : "null"));
		base.Awake();
	}

	void OnEnable()
	{
		GetLabel("Title", null).text = Localization.instance.Get("UI_LABEL_FINDALLY");
	}
	
	void OnClickBack(GameObject go)
	{
		Debug.Log("UIFindAlly::OnClickBack()");
	}
	
	void OnClickFindID(GameObject go)
	{
		UILabel label = GetLabel("ID", null);
		// Empty input does nothing, and the hint text counts as no nickname.
		string nickname = label.text.Trim();
		if (nickname == string.Empty)
		{
			return;
		}
		
		if (nickname == Localization.instance.Get("UI_LABEL_FINDALLYID_MESSAGE"))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ALLY_FIND_NICKNAME_ERROR", "CONFIRM", null, string.Empty);
			return;
		}
		
		// Searching for your own nickname is refused.
		if (nickname == Root.Instance.UserInfo.Nickname)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_YOURSELF_NOT_TARGET", "CONFIRM", null, string.Empty);
			return;
		}
		
		// A nickname already in the local ally list opens the popup with no server call; otherwise
		// the server is searched by nickname.
		var allyInfo = Root.Instance.UserInfo.GetAllyByNickName(nickname);
		if (allyInfo == null)
		{
			NetworkManager.Instance.Call(OnNetworkCallback_FindAlly, "UserService.findUser", (int)ESearchUserType.ES_Nickname, nickname);
		}
		else
		{
			var allyRequest = Root.Instance.CommonUIManager.GetControlGameObject("AllyRequest", null).GetComponent<UIAllyRequest>();
			allyRequest.AllyInfo = allyInfo;
			allyRequest.gameObject.SetActive(true);
			
			label.text = string.Empty;
		}
	}

	/// <summary>
	/// Builds a FIND-type AllyInfo from the reply, shows it in the popup, clears the input and adds
	/// the player to the local ally list.
	/// </summary>
	void OnNetworkCallback_FindAlly(Hashtable data)
	{
		var allyInfo = new AllyInfo(data, AllyInfo.AllyType.FIND);
		var allyRequest = Root.Instance.CommonUIManager.GetControlGameObject("AllyRequest", null).GetComponent<UIAllyRequest>();
		allyRequest.AllyInfo = allyInfo;
		allyRequest.gameObject.SetActive(true);
		
		GetLabel("ID", null).text = string.Empty;
		
		Root.Instance.UserInfo.AddAlly(allyInfo);
	}
}
