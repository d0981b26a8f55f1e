/*
 * Runs the Facebook friends panel as a state machine. Idle rebuilds the active tab's list. The two
 * receive states fetch friend details from the server in batches. SendStaminaToAll sends stamina
 * to installed friends one at a time. Friend data lives in GFSDKManager.Instance.FaceBookFriend,
 * indexed by Tab value and keyed by Facebook id: list rows read it, and network callbacks write
 * bLoadFriend, SendTime and bAlly back into it. When a visible installed row is not yet loaded,
 * RefreshFriendList switches to InstalledReceive; its callback marks the batch loaded and returns
 * to Idle, which rebuilds the rows.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFBFriend : FSM<UIFBFriend.State>
{
	/// <summary>
	/// Each value has a matching OnState_ coroutine in this class.
	/// </summary>
	public enum State
	{
		Idle,
		SendStaminaToAll,
		InstalledReceive,
		UnInstalledReceive,
	}

	/// <summary>
	/// Values index tab, penalList and, for Installed and UnInstalled, FaceBookFriend; their
	/// ToString names select the uiState child that SetAllyTab shows.
	/// </summary>
	public enum Tab
	{
		Installed,
		UnInstalled,
		FacebookEvent,
	}

	/// <summary>
	/// Most ids sent in one getFriends request.
	/// </summary>
	const int FriendCount = 20;
	Tab currentTab = Tab.Installed;

	public XSUIState uiState;
	public DateTime recommendReceiveTime;
	public XSUIDraggablePanelInventory[] penalList;
	public UILabel[] labelTab;
	public UICheckbox[] tab;

	/// <summary>
	/// Set by the cancel message box callback and polled by both wait loops of the send-all state.
	/// </summary>
	bool isCancelSendStaminaToAll = false;
	/// <summary>
	/// Becomes true once any send in the current run succeeds; only then is the Sending panel
	/// hidden at the end of the run.
	/// </summary>
	bool lastBoxStateSendStaminaToAll = false;
	/// <summary>
	/// Per friend uid: receivedKeys turns true when the sendStamina reply arrives and
	/// receivedResults records success; both are reset at the start of each send-all run.
	/// </summary>
	Dictionary<string, bool> receivedKeys = new Dictionary<string, bool>();
	Dictionary<string, bool> receivedResults = new Dictionary<string, bool>();

	/// <summary>
	/// Stamped by the getFriends callbacks; a receive state only sends a new request when more than
	/// one second has passed since it, otherwise it returns to Idle.
	/// </summary>
	DateTime FriendReceiveTime;
	/// <summary>
	/// List index where the next batch request starts scanning.
	/// </summary>
	int curIdx;
	/// <summary>
	/// True while a batch request is pending; RefreshFriendList does nothing then, and Idle clears
	/// it.
	/// </summary>
	bool bLoad = false;
	/// <summary>
	/// Facebook id of the last apply request, read back by OnNetworkCallback_ApplyAlly; a second
	/// click before the reply overwrites it.
	/// </summary>
	string Applyid;

	List<CompletionInfo> listMissionInfo = new List<CompletionInfo>();

	void Awake()
	{
		base.Awake();
		
		GFSDKManager.Instance.FBInstalledCheck();
	}

	void OnEnable()
	{
		GFSDKManager.Instance.FBAllyCheck();

		UILabel label = GetLabel("Talk", gameObject);
		// Range with ints excludes the upper bound, so rand is 1 to 3 and the key ends in 01, 02
		// or 03.
		int rand = UnityEngine.Random.Range(1, 4);
		label.text = Localization.instance.Get("UI_LABEL_FACEBOOK_HELLO0"+rand.ToString());

		StartFSM();
	}

	void OnDisable()
	{
		EndFSM();
	}

	void Start()
	{
		ChangeState(State.Idle);
	}

	IEnumerator OnState_Idle()
	{
		bLoad = false;

		// Forced so that coming back to Idle after a batch load rebuilds the same tab with the new
		// data.
		SetAllyTab(currentTab, true);		
				
		// Keeps the coroutine alive until another state is entered.
		while(IsNotChangedState)
		{
			yield return null;
		}
	}
	
	IEnumerator OnState_SendStaminaToAll()
	{
		// Real time is used, so the one-second pause between friends does not depend on
		// Time.timeScale.
		var realTimeStartUp = Time.realtimeSinceStartup;
		
		isCancelSendStaminaToAll = false;
		lastBoxStateSendStaminaToAll = false;
		this.receivedKeys.Clear();
		this.receivedResults.Clear();
		
		// The progress panel sits under the active tab's uiState child; without it the run stops
		// before any send.
		var sending = GetControlGameObject("Sending", this.uiState.GetActive());
		UILabel labelMessage = null;
		if (sending != null)
		{
			labelMessage = GetControlComponent<UILabel>("labelMessage", sending);
		}
		else
		{
			Debug.LogError("[UIAlly] all sending ui not exist..");
			yield break;
		}		
		
		// Snapshot of the installed friends as key/value pairs, so the loop works on a fixed list
		// while it waits.
		var list = GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ToList();
		for (int idx = 0, max = list.Count; idx < max; ++idx)
		{
			if( list[idx].Value == null ) 
			{
				continue;
			}

			FB_FriendInfo friendInfo = list[idx].Value;
			// Entries are registered before the cooldown check, so skipped friends also appear in
			// both maps.
			this.receivedKeys[friendInfo.data.Uid] = false;
			this.receivedResults[friendInfo.data.Uid] = false;
			
			var diffSpan = TimeHelper.GetServerCurrentTime().Subtract(friendInfo.SendTime);
			// The server value is in minutes: with 1440 and a last send 600 minutes ago, 600 -
			// 1440 is not above zero, so this friend is skipped.
			if (diffSpan.TotalMinutes - NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "sendStaminaToFacebookFriend") <= 0)
			{
				continue;
			}
			
			sending.SetActive(true);
			if (labelMessage != null)
			{
				labelMessage.text = friendInfo.data.Name + " .....";
			}
			
			// An empty string means no completion to report; otherwise the deduplicated value
			// rides along with the next call as a payload.
			var completion = CompletionHelper.checkCompletion(ECompletionType.FacebookSendStamina, "0", 1);
			if (completion != string.Empty)
			{
				completion = CompletionHelper.Distinct(completion);
				NetworkManager.Instance.AddPayload("checkCompletions", completion);
			}
			
			NetworkManager.Instance.Call(OnNetworkCallback_SendStamina, "FacebookService.sendStamina", friendInfo.data.Uid);
			
			// OnNetworkCallback_SendStamina flips this key to true; the loop polls once per frame
			// and exits early on cancel.
			while (this.receivedKeys[friendInfo.data.Uid] == false)
			{
				if (isCancelSendStaminaToAll == true)
				{
					break;
				}
				yield return null;
			}
			
			if (isCancelSendStaminaToAll == true)
			{
				break;
			}
			
			if (this.receivedResults[friendInfo.data.Uid] == true)
			{
				var msg = string.Format("{0}\n{1}", friendInfo.data.Name, Localization.instance.Get("MSG_SEND_MAIL_SUCCEEDED"));
				sending.SetActive(true);
				if (labelMessage != null)
				{
					labelMessage.text = msg;
				}
				
				lastBoxStateSendStaminaToAll = true;
			}
			
			// One-second real-time pause so each result stays readable, also cut short by cancel.
			realTimeStartUp = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup - realTimeStartUp < 1.0f)
			{
				if (isCancelSendStaminaToAll == true)
				{
					break;
				}
				yield return null;
			}
			
			if (isCancelSendStaminaToAll == true)
			{
				break;
			}
		}
		
		if (lastBoxStateSendStaminaToAll == true)
		{
			sending.SetActive(false);
		}
		
		// Idle rebuilds the list, so rows show the new cooldowns.
		ChangeState(State.Idle);
		
		while (IsNotChangedState)
		{
			yield return null;
		}
	}

	IEnumerator OnState_InstalledReceive()
	{
		// A request is sent only if more than a second has passed since the last batch reply.
		var diffTimeSpan = TimeHelper.GetDiffTimeFromCurrentTime(FriendReceiveTime);

		if (diffTimeSpan.TotalSeconds > 1.0d)
		{
			StringBuilder str = new StringBuilder();

			var list = GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ToList();
			int count = 0;
			// Takes up to FriendCount not-yet-loaded friends from curIdx on; loaded ones are
			// passed over without counting. With curIdx 40 and 25 unloaded friends after it, only
			// the first 20 of them are requested.
			for (int i = curIdx; i < list.Count; ++i)
			{
				if (count >= FriendCount)
					break;

				var data = list[i];
				if(data.Value.bLoadFriend == false)
				{
					// Marks the friend as requested, so the callback can mark it loaded even if
					// the reply leaves it out.
					list[i].Value.bSendFriend = true;
					// Each id is written with a leading comma and the first comma is removed
					// below, giving "a,b,c".
					str.Append(",");
					str.Append(list[i].Value.data.Uid);

					count++;
				}
			}

			if( str.ToString() != string.Empty )
			{
				str.Remove(0, 1);
				NetworkManager.Instance.Call(OnNetworkCallback_GetInstalledFriends, "FacebookService.getFriends", str);
			}
		}
		else
		{
			ChangeState(State.Idle);
		}

		while(IsNotChangedState)
		{
			yield return null;
		}		
	}

	/// <summary>
	/// Same batching as OnState_InstalledReceive, over the UnInstalled list and with its own
	/// callback.
	/// </summary>
	IEnumerator OnState_UnInstalledReceive()
	{		
		var diffTimeSpan = TimeHelper.GetDiffTimeFromCurrentTime(FriendReceiveTime);

		if( diffTimeSpan.TotalSeconds > 1.0d )
		{
			StringBuilder str = new StringBuilder();

			var list = GFSDKManager.Instance.FaceBookFriend[(int)Tab.UnInstalled].ToList();
			int count = 0;
			for(int i= curIdx;i<list.Count;++i)
			{
				if(count >= FriendCount)
					break;

				var data = list[i];
				if(data.Value.bLoadFriend == false)
				{					
					list[i].Value.bSendFriend = true;
					str.Append(",");
					str.Append(list[i].Value.data.Uid);

					count++;
				}
			}

			if( str.ToString() != string.Empty )
			{
				str.Remove(0, 1);
				NetworkManager.Instance.Call(OnNetworkCallback_GetUnInstalledFriends, "FacebookService.getFriends", str);
			}
		}
		else
		{
			ChangeState(State.Idle);
		}

		while(IsNotChangedState)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Does nothing when the tab is already current, unless force is set. Otherwise it checks the
	/// tab box, shows the uiState child named after the tab and rebuilds its list.
	/// </summary>
	public void SetAllyTab(Tab tab, bool force = false)
	{
		if( currentTab != tab || force ) 
		{
			currentTab = tab;
			this.tab[(int)currentTab].isChecked = true;
			uiState.SetActive(currentTab.ToString());

			BuildFriendList(currentTab);
		}
	}

	void BuildFriendList(Tab tab)
	{		
		// Tab captions carry the friend counts, such as the localized install label followed by
		// "(12)".
		if( labelTab[0] != null )
			labelTab[0].text = Localization.instance.Get("UI_LABEL_FACEBOOK_INSTALL") + "(" + GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].Count.ToString() + ")";
		if( labelTab[1] != null )
			labelTab[1].text = Localization.instance.Get("UI_LABEL_FACEBOOK_UNINSTALL") + "(" + GFSDKManager.Instance.FaceBookFriend[(int)Tab.UnInstalled].Count.ToString() + ")";
		if (labelTab[2] != null)
			labelTab[2].text = Localization.instance.Get("UI_LABEL_FACEBOOK_EVENT");

		if ( tab == Tab.FacebookEvent)
		{
			// The event tab lists Facebook completions instead of friends; rows read
			// listMissionInfo through FacebookEventList.
			listMissionInfo = Root.Instance.UserInfo.GetCompletionByCategory((int)ECompletionCategory.Facebook);

			penalList[(int)tab].BuildInventory(listMissionInfo.Count, FacebookEventList, gameObject, null, (int)tab);
		}
		else
		{
			// Re-evaluates the send-all button each time a friend tab is built.
			RefreshSendAll();

			penalList[(int)tab].BuildInventory(GFSDKManager.Instance.FaceBookFriend[(int)tab].Count, RefreshFriendList, gameObject, null);
		}
	}

	public void FacebookEventList(XSUIDraggablePanelInventory.Line line )
	{
		int tab = (line.data == null) ? (int)currentTab : (int)line.data;

		for( int n = 0; n < line.go.Length; n++ )
		{
			// Cells are numbered row by row: with 3 cells per row, row 2 covers indexes 6, 7 and
			// 8; cells past the end are hidden.
			int index = line.idx * line.go.Length + n;
			if( index < listMissionInfo.Count )
			{
				line.go[n].name = listMissionInfo[index].id.ToString();
				line.go[n].SetActive(true);
				UIMissionItem item = line.go[n].GetComponent<UIMissionItem>();
				item.RefreshMissionItem(listMissionInfo[index]);
			}
			else
			{
				line.go[n].SetActive(false);
			}
		}
	}

	void RefreshFriendList(XSUIDraggablePanelInventory.Line line)
	{				
		// While a batch is pending, rows are left untouched until Idle rebuilds them.
		if( bLoad )
			return;		

		// When line.data is null, the current tab's list is used.
		int tab = (line.data == null) ? (int)currentTab : (int)line.data;

		var list = GFSDKManager.Instance.FaceBookFriend[tab].ToList();

		for( int n = 0; n < line.go.Length; n++ )
		{
			int index = line.idx * line.go.Length + n;
			if( index < list.Count )
			{
				// Load
				var friendItemCache = list[index];
				// The first unloaded installed friend in view starts a batch from its index and
				// stops filling this row; Idle redraws it once the batch arrives.
				if( friendItemCache.Value.bLoadFriend == false && currentTab == Tab.Installed )
				{
					bLoad = true;
					curIdx = index;
					ChangeState(State.InstalledReceive);

					break;
				}

				line.go[n].SetActive(true);
				// The row object is named after the dictionary key; the click handlers read this
				// name to find the friend.
				line.go[n].name = list[index].Key;
				UIFBFriendItem item = line.go[n].GetComponent<UIFBFriendItem>();
				RefreshFriendItem(item, list[index].Value);
			}
			else
			{
				line.go[n].SetActive(false);
			}
		}
	}

	void RefreshFriendItem(UIFBFriendItem item, FB_FriendInfo friendInfo)
	{
		string state = string.Empty;
		
		// item state
		switch( currentTab )
		{
			case Tab.Installed: 
			{
				state = Tab.Installed.ToString();
				
				var diffSpan = TimeHelper.GetServerCurrentTime().Subtract(friendInfo.SendTime);
				Color imgColor = Color.white;
				
				// While the cooldown runs, the label shows the whole hours left: with 1440 and
				// exactly 600 minutes elapsed, 840 / 60 gives 14. Integer division means under an
				// hour shows 0.
				if (0 > diffSpan.TotalMinutes - NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "sendStaminaToFacebookFriend"))
				{
					imgColor = Color.grey;
					item.labelSendFriendPoint.text = string.Format(Localization.instance.Get("MSG_TIME_HOUR"), ((int)(NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "sendStaminaToFacebookFriend") - diffSpan.TotalMinutes) / 60));
				}
				else
				{
					item.labelSendFriendPoint.text = Localization.instance.Get("UI_LABEL_FACEBOOK_SEND_STAMINA");
				}
				
				UIManager.SetColor(item.spriteSendFriendPoint, imgColor);
				item.labelFriendNickName.gameObject.SetActive(true);
				item.labelFriendNickName.text = "LV." + GameHelper.GetUserLevel(friendInfo.Exp).ToString() + " " + friendInfo.NickName;
			}
			break;

			case Tab.UnInstalled: 
			{
				// Uninstalled friends have no game level or nickname, so that label is hidden.
				state = Tab.UnInstalled.ToString();
				item.labelFriendNickName.gameObject.SetActive(false);
			}
			break;
		}
		item.uiState.SetActive(state);
		
		item.labelFriendName.text = friendInfo.data.Name;

		// The texture cache belongs to the Lobby scene UI and is keyed by picture URL.
		var lobby = (Root.Instance.GetUIManager("[Scene] Lobby") as Lobby);
		// 다운로드 받은 텍스쳐를 캐싱하여 재사용
		if (lobby != null && lobby.dicTex.ContainsKey(friendInfo.data.URL))
		{
			item.Texture.mainTexture = lobby.dicTex[friendInfo.data.URL];
		}
		else
		{
			item.imgFaceIcon.DownloadTexture(friendInfo.data.URL);
		}
		
		// The apply button shows only for friends not yet marked as allies.
		item.btnApply.SetActive(!friendInfo.bAlly);
	}

	/// <summary>
	/// Acts only when the Installed tab is showing. It counts loaded installed friends whose
	/// cooldown has run out and grays and locks the send-all button when there are none. Unloaded
	/// friends are not counted, so the button can stay locked until batches arrive.
	/// </summary>
	void RefreshSendAll()
	{
		var currentUI = uiState.GetActive();
		if (currentUI != null && currentUI.name == Tab.Installed.ToString())
		{
			currentUI = GetControlGameObject("btnSendStaminaToAll", currentUI);
			if (currentUI != null)
			{
				int sendCount = 0;
				var list = GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ToList();
				for (int idx = 0, max = list.Count; idx < max; ++idx)
				{
					FB_FriendInfo friendInfo = list[idx].Value;
					if (friendInfo != null)
					{
						if (friendInfo.bLoadFriend == false )
						{
							continue;
						}
						
						var diffSpan = TimeHelper.GetServerCurrentTime().Subtract(friendInfo.SendTime);
						if (diffSpan.TotalMinutes - NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "sendStaminaToFacebookFriend") > 0)
						{
							sendCount++;
						}
					}
				}
				
				UIManager.Lock(currentUI, sendCount < 1, UIManager.LockStyle.Gray);
			}
		}
	}
	
	void OnClickTabInstalled(GameObject go)
	{
		SetAllyTab(Tab.Installed);
	}
	
	void OnClickTabUnInstalled(GameObject go)
	{
		SetAllyTab(Tab.UnInstalled);
	}

	void OnClickTabFacebookEvent(GameObject go)
	{
		SetAllyTab(Tab.FacebookEvent);
	}
	
	void OnClickSendStamina(GameObject go)
	{
		// The row named by the friend's key sits three parents above the button.
		var facebookID = go.transform.parent.transform.parent.transform.parent.name;
		var friendInfo = GFSDKManager.Instance.GetFriend(facebookID, (int)currentTab);
		if (friendInfo == null)
		{
			return;
		}
		
		var diffSpan = TimeHelper.GetServerCurrentTime().Subtract(friendInfo.SendTime);
		// Clicks on a row whose cooldown is still running are ignored.
		if (0 > diffSpan.TotalMinutes - NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "sendStaminaToFacebookFriend"))
		{
			return;
		}
		
		var completion = CompletionHelper.checkCompletion(ECompletionType.FacebookSendStamina, "0", 1);
		if (completion != string.Empty)
		{
			completion = CompletionHelper.Distinct(completion);
			NetworkManager.Instance.AddPayload("checkCompletions", completion);
		}
		
		NetworkManager.Instance.Call(OnNetworkCallback_SendStamina, "FacebookService.sendStamina", facebookID);
	}

	void OnClickSendStaminaToAll(GameObject go)
	{
		// Send-all starts only from Idle, never during a batch load or a run already in progress.
		if (CurrentState == State.Idle)
		{
			ChangeState(State.SendStaminaToAll);
		}
	}

	void OnClickInvite(GameObject go)
	{
		Debug.LogError("OnClickInvite");
	}
	
	/// <summary>
	/// Has effect only during send-all. It stops both wait loops, hides the progress panel and
	/// clears lastBoxStateSendStaminaToAll so the end of the run leaves it hidden.
	/// </summary>
	void OnMessageBoxCallback_CancelSendStaminaToAll()
	{
		if (CurrentState == State.SendStaminaToAll)
		{
			isCancelSendStaminaToAll = true;
			lastBoxStateSendStaminaToAll = false;
			
			var sending = GetControlGameObject("Sending", this.uiState.GetActive());
			if (sending != null)
			{
				sending.SetActive(false);
			}
		}
	}
	
	void OnClickSendInviteToAll(GameObject go)
	{
		GFSDKManager.Instance.InviteFBFriend();
	}

	void OnClickVisitUser(GameObject go)
	{
		Debug.Log("OnClickVisitUser : "+ go.name);

		// The visit works only for installed friends, and sends their game user key to the
		// OnVisitUser listeners.
		string facebookID = go.transform.parent.parent.parent.name;
		if( GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ContainsKey(facebookID) )
		{
			UInt32 userKey = GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed][facebookID].UserKey;
			
			Messenger<UInt32>.Broadcast("OnVisitUser", userKey);			
		}		
	}

	void OnClickApplyPlayer(GameObject go)
	{
		Debug.Log("OnClickApplyPlayer : " + go.name);

		// Refuses when the ally list is full or the number of pending requests has reached the
		// server's allyRequestCount.
		if( Root.Instance.UserInfo.GetMyAllyList().Count >= Root.Instance.UserInfo.MaxAllyCount 	)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_ALLY_MAX_ALLY_COUNT", "CONFIRM", null, string.Empty);
			return;
		}

		if( Root.Instance.UserInfo.GetRequestAllyList(EAllyStateType.Request).Count >= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "allyRequestCount") )
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_ALLY_MAX_APPLY_COUNT", "CONFIRM", null, string.Empty);
			return;
		}

		UIFBFriendItem item = go.transform.parent.parent.parent.GetComponent<UIFBFriendItem>();
		if( item != null )
		{
			// The button is hidden at once, before the reply.
			item.btnApply.SetActive(false);
		}

		Applyid = go.transform.parent.parent.parent.name;
		if( GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ContainsKey(Applyid) )
		{
			UInt32 Key = GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed][Applyid].UserKey;
			NetworkManager.Instance.Call(OnNetworkCallback_ApplyAlly, "AllyService.applyAlly", Key);
		}
	}

	void OnNetworkCallback_SendStamina(Hashtable result)
	{
		// The reply carries the friend's id; the friend is looked up in the Installed list only.
		var facebookId = result["facebookID"].ToString();
		if (facebookId == null)
		{
			Debug.LogError("facebookID null");
			return;
		}

		var friendInfo = GFSDKManager.Instance.GetFriend(facebookId, (int)Tab.Installed);
		if (friendInfo == null )
		{
			Debug.LogError("SendStamina FB_FriendInfo null  facebookID : "+ facebookId);
			return;
		}
		
		// sendTime 업데이트
		friendInfo.SendTime = TimeHelper.GetServerCurrentTime();

		// During send-all this signals the waiting loop; otherwise the list is rebuilt to show the
		// new cooldown.
		if (CurrentState == State.SendStaminaToAll)
		{
			this.receivedResults[facebookId] = true;
			this.receivedKeys[facebookId] = true;
		}
		else
		{
			BuildFriendList(currentTab);
		}
	}
	
	/// <summary>
	/// Marks each returned friend as loaded and sets its last send time. A missing staminaSendTime
	/// becomes an early fixed time, so the cooldown counts as over. Any friend requested but left
	/// out of the reply is then marked loaded the same way. Finally it stamps FriendReceiveTime and
	/// returns to Idle, which clears bLoad and rebuilds the rows.
	/// </summary>
	void OnNetworkCallback_GetInstalledFriends(Hashtable result)
	{
		var friends = result["friends"] as ArrayList;
		for (int i = 0; i < friends.Count; i++)
		{
			var friend = friends[i] as Hashtable;

			var facebookID = friend["facebookID"].ToString();
			if (facebookID == null)
			{
				Debug.LogError("GetFriends channelUserID is null");
				continue;
			}

			if ( GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ContainsKey(facebookID) )
			{
				GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed][facebookID].bLoadFriend = true;
				if (friend["staminaSendTime"] == null)
				{
					GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed][facebookID].SendTime = new DateTime(1999, 7, 14);
				}
				else
				{
					GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed][facebookID].SendTime = DateTime.Parse(friend["staminaSendTime"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}

		var list = GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ToList();
		for(int i= 0;i<list.Count;++i)
		{
			if( list[i].Value.bSendFriend )
			{
				if( list[i].Value.bLoadFriend == false )
				{
					list[i].Value.bLoadFriend = true;					
					list[i].Value.SendTime = new DateTime(1999, 7, 14);					
				}
			}
		}

		FriendReceiveTime = TimeHelper.GetServerCurrentTime();
		ChangeState(State.Idle);
	}
	
	/// <summary>
	/// Same handling as OnNetworkCallback_GetInstalledFriends, applied to the UnInstalled list.
	/// </summary>
	void OnNetworkCallback_GetUnInstalledFriends(Hashtable result)
	{		
		var friends = result["friends"] as ArrayList;
		for (int i = 0; i < friends.Count; i++)
		{
			var friend = friends[i] as Hashtable;
			
			var facebookID = friend["facebookID"].ToString();
			if (facebookID == null)
			{
				Debug.LogError("GetFriends channelUserID is null");
				continue;
			}
			
			if ( GFSDKManager.Instance.FaceBookFriend[(int)Tab.UnInstalled].ContainsKey(facebookID) )
			{
				GFSDKManager.Instance.FaceBookFriend[(int)Tab.UnInstalled][facebookID].bLoadFriend = true;
				if (friend["staminaSendTime"] == null)
				{
					GFSDKManager.Instance.FaceBookFriend[(int)Tab.UnInstalled][facebookID].SendTime = new DateTime(1999, 7, 14);
				}
				else
				{
					GFSDKManager.Instance.FaceBookFriend[(int)Tab.UnInstalled][facebookID].SendTime = DateTime.Parse(friend["staminaSendTime"].ToString());
				}
			}
		}

		var list = GFSDKManager.Instance.FaceBookFriend[(int)Tab.UnInstalled].ToList();
		for(int i= 0;i<list.Count;++i)
		{
			if( list[i].Value.bSendFriend )
			{
				if( list[i].Value.bLoadFriend == false )
				{
					list[i].Value.bLoadFriend = true;					
					list[i].Value.SendTime = new DateTime(1999, 7, 14);					
				}
			}
		}

		FriendReceiveTime = TimeHelper.GetServerCurrentTime();
		ChangeState(State.Idle);
	}

	/// <summary>
	/// A nonzero allyKey shows the request-complete message and zero shows the applied message.
	/// Either way the friend is marked as an ally and a Request-state entry is added to the local
	/// ally list.
	/// </summary>
	void OnNetworkCallback_ApplyAlly( Hashtable result )
	{
		UInt32 allyKey = UInt32.Parse((string)result["allyKey"]);
		if( allyKey != 0 )
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ALLY_COMPLETE_REQUEST", "CONFIRM", null, string.Empty);
		}
		else
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ALLY_APPLIED", "CONFIRM", null, string.Empty);
		}

		if ( GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed].ContainsKey(Applyid) )
		{
			GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed][Applyid].bAlly = true;

			AllyInfo allyInfo = new AllyInfo();
			allyInfo.Key = GFSDKManager.Instance.FaceBookFriend[(int)Tab.Installed][Applyid].UserKey;
			allyInfo.State = EAllyStateType.Request;

			Root.Instance.UserInfo.AddAlly(allyInfo);
		}
	}
}
