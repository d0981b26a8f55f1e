/*
 * Shows one ally or candidate ally taken from AllyInfo, which must be set before the object is
 * enabled, because OnEnable calls Refresh at once. Refresh fills the child labels by name and
 * shows the add and visit buttons according to the ally's state and the current scene. Clicking
 * add checks the ally cap and calls AllyService.applyAlly. The reply moves the ally into the
 * Request state, hides this window and opens a message box whose callback runs Refresh again. A
 * long tap and the visit button pass the leader or the ally key to other listeners through
 * Messenger.
 */
using System.Collections;
using UnityEngine;

public class UIAllyRequest : UIManager {
	public AllyInfo AllyInfo{get;set;}
	
	#region UNITY_FUNCTIONS
	public override void Awake()
	{
		base.Awake();
	}
	
	void OnEnable()
	{
		Refresh();
	}
	#endregion
	
	#region FUNCTION_FOR_INIT
	/// <summary>
	/// The add button is offered only to users with no ally relation yet (state None). The visit
	/// button needs a lobby scene and is hidden while already visiting another user.
	/// </summary>
	void Refresh()
	{
		RefreshLabels();
		if(AllyInfo.State==EAllyStateType.None)
		{
			GetButton("AddAllyConfirm").SetActive(true);
		}
		else
		{
			GetButton("AddAllyConfirm").SetActive(false);
		}
		GameObject btnVisitUser = GetControlGameObject("btnVisitUser", this.gameObject);
		if(btnVisitUser != null) {
			btnVisitUser.SetActive( (SceneManager.Instance != null && SceneManager.Instance.IsLobby() && !Root.IsVisitUser) );
		}
		// Deck slot 0 is treated as the leader; an empty slot leaves the character frame as it
		// was.
		CharInfo leaderCharInfo = AllyInfo.GetDeck().GetCharInfo(0);
		if(leaderCharInfo != null)
		{
			GameObject frame = GetControlGameObject("CharacterFrame", this.gameObject);
			UIManagerHelper.SetCharacterFrameLow(frame, leaderCharInfo, true, false, false);
		}
	}

	void RefreshLabels ()
	{
		GameObject go = GetControlGameObject("IconArenaTitle");
		// Passing true includes inactive children. Each label is matched by its GameObject name,
		// and labels with other names are left untouched.
		UILabel[] labels = transform.GetComponentsInChildren<UILabel>(true);
		
		foreach(UILabel label in labels){
			switch(label.gameObject.name) {
            case "labelAllyName":
					label.text = AllyInfo.Nickname;
					break;
            case "labelLastDungeon":
				{	// labelLastDungeon
					// An ID with no dungeon entry, such as one the ally never reached, shows an
					// empty label.
					var lastDungeon = DataDungeon.GetByID((uint)AllyInfo.LastDungeonID);
					if (lastDungeon != null)
					{
						label.text = lastDungeon.GetNAME();
					}
					else
					{
						label.text = string.Empty;
					}
				}
                break;
            case "labelTitle":
					label.text = Localization.instance.Get("ARENA_"+((EArenaTitle)(AllyInfo.arenaTitle)).ToString());
					break;
            case "labelCharacterLevel":
            {	// character level
				// An ally with an empty leader slot leaves this label empty, as Refresh also allows.
				CharInfo leaderCharInfo = AllyInfo.GetDeck().GetCharInfo(0);
                label.text = leaderCharInfo != null ? "Lv."+leaderCharInfo.Level : string.Empty;
            	break;
			}
            case "labelLevel":
					label.text = "Lv."+AllyInfo.GetUserLevel().ToString();
					break;
            case "labelLastDate":
            	// Builds a phrase such as the elapsed time, then the localized "before" and
            	// "login" words, joined by spaces.
            	label.text = TimeHelper.GetDiffTimeFromCurrentTimeAndGetString(AllyInfo.LoginTime)+" "+Localization.instance.Get("BEFORE")+" "+Localization.instance.Get("LOGIN");
				break;
            case "labelProfile":
					label.text = AllyInfo.Profile;
					break;
            case "labelFriended":
					// Request and WaittingForAccept both show the "already requested" text; any state
					// other than these and Allied clears the label.
					if(AllyInfo.State==EAllyStateType.Allied)
					{
						label.text = Localization.Localize("ALLY_ALREADY_ALLIED");
					}
					else if(AllyInfo.State==EAllyStateType.Request || AllyInfo.State==EAllyStateType.WaittingForAccept)
					{
						label.text = Localization.Localize("ALLY_ALREADY_REQUESTED");
					}
					else
					{
						label.text = string.Empty;
					}
					break;
			case "labelArenaTitle":
					// The icon object is looked up once before the loop and is used only here.
					UIFilledSprite icon = go.GetComponent<UIFilledSprite>();

					label.gameObject.SetActive(true);
					go.SetActive(true);
                // Titles above zero pick a two-digit sprite, so title 5 gives "Rank_05". Zero or
                // less shows "Rank_00" with a dash.
                if (AllyInfo.arenaTitle > 0)
						{	
                    label.text = Localization.instance.Get("ARENA_" + ((EArenaTitle)(AllyInfo.arenaTitle)).ToString());
                    icon.spriteName = "Rank_" + AllyInfo.arenaTitle.ToString("D2");
						} 
						else
						{
							icon.spriteName = "Rank_00";
							label.text = "-"; 
						}
                break;
			}
	    }
	}
	#endregion
	
	#region EVENT_MESSAGE
	void OnLongTapCharacterFrame(GameObject go)
	{
		CharInfo leaderCharInfo = AllyInfo.GetDeck().GetCharInfo(0);
		
		if(leaderCharInfo == null)
			return;

		Messenger<CharInfo, bool>.Broadcast("OnShowCharacterDetailInfo", leaderCharInfo, false);
	}
	
	void OnClickAddAllyConfirm(GameObject go)
	{
		// At the cap, the alert's callback is the same one used after a request, so the window is
		// refreshed either way.
		if(Root.Instance.UserInfo.GetMyAllyList().Count >= Root.Instance.UserInfo.MaxAllyCount)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT","ERROR_GAME_ALLY_MAX_ALLY_COUNT","CONFIRM",OnMessageBoxCallback_ApplyAlly,string.Empty);
			return;
		}
		
		NetworkManager.Instance.Call(OnNetworkCallback_ApplyAlly,"AllyService.applyAlly",AllyInfo.Key);
	}
	void OnClickVisitUser(GameObject go)
	{
		Debug.Log("UIAllyRequest::OnClickVisitUser()");
		Messenger<uint>.Broadcast("OnVisitUser", AllyInfo.Key);
	}
	#endregion
	
	#region NETWORK_CALLBACK
	void OnNetworkCallback_ApplyAlly(Hashtable data)
	{
		// The server returns the new key as a string. A key of 0 leaves AllyInfo unchanged, but
		// the window still closes and the completion message is shown.
		uint allyKey = uint.Parse((string)data["allyKey"]);
		if(allyKey!=0)
		{
			// add to MyAllyList
			if(AllyInfo.AllyInfoType == global::AllyInfo.AllyType.MERCENARY)
			{
				Root.Instance.UserInfo.AddAlly(AllyInfo);
			}
			AllyInfo.State = EAllyStateType.Request;
			AllyInfo.AllyKey = allyKey;
			AllyInfo.AllyInfoType = global::AllyInfo.AllyType.NORMAL;
			AllyInfo.CreateTime = TimeHelper.GetServerCurrentTime();
		}
		gameObject.SetActive(false);
		MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT","MSG_ALLY_COMPLETE_REQUEST","CONFIRM",OnMessageBoxCallback_ApplyAlly,string.Empty);
	}
	#endregion
	
	#region MESSAGE_BOX_CALLBACK
	void OnMessageBoxCallback_ApplyAlly(int buttonIndex, string data)
	{
		Refresh();
	}
	#endregion
}
