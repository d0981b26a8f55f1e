/*
 * Connects the game to an Android Java layer for account login, Facebook friends, invites and
 * shares, coin billing, event and charge tracking, Google in-app purchase and push registration.
 * Each outgoing call fetches Unity's current activity and passes it to a static method on the Java
 * Launcher class. Results come back as string callbacks on this component. Those callbacks update
 * Root.Instance data, call server services through NetworkManager and broadcast Messenger events.
 * Facebook friends are kept in two dictionaries keyed by Uid: index 0 holds friends who have the
 * game installed and index 1 holds the rest. FBInit must create both before anything fills or
 * reads them, and server replies then tag each installed friend with the last dungeon the
 * stage-clear lookups match against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class GFSDKManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake only; later copies leave it alone, and it stays null until some
	/// instance has woken.
	/// </summary>
	protected static GFSDKManager instance;
	/// <summary>
	/// Maximum number of friend Uids sent in one getFriendsLastDungeonID request.
	/// </summary>
	private const int FriendCount = 100;
	public GFUserInfo userInfo = new GFUserInfo();
	/// <summary>
	/// Index 0 holds installed friends and index 1 holds the others; both entries stay null until
	/// FBInit creates them.
	/// </summary>
	public Dictionary<string,FB_FriendInfo>[] FaceBookFriend = new Dictionary<string,FB_FriendInfo>[2];
	/// <summary>
	/// Overwritten by almost every bridge call; GoogleBuyItem and ConsumeItem reuse whatever value
	/// is already here instead of fetching it.
	/// </summary>
	private AndroidJavaObject activityContext;
	/// <summary>
	/// Filled by startGCM; the onGCM methods send it as is, so before startGCM runs they send an
	/// empty id.
	/// </summary>
	private string uuid = string.Empty;

	public static GFSDKManager Instance {
		get { return instance; }
	}
	
	void Awake ()
	{
		if (instance == null) {
			instance = this;	
		}
	}
	
	/// <summary>
	/// Fetches the current activity and calls a static method on the Launcher class; most bridge
	/// methods below follow the same pattern.
	/// </summary>
	public void CallLogin()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");

			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) {
					jcAjustSDKToolkit.CallStatic("Login",activityContext);
				}	
			}
		}
	}
	
	public void CallLogout()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) {
					jcAjustSDKToolkit.CallStatic("LogoutAccount",activityContext);
				}	
			}
		}
	}
	
	/// <summary>
	/// CallLogout only notifies the Java side, so the local login data and type are cleared here as
	/// well.
	/// </summary>
	public void InGameLogout ()
	{
		CallLogout ();
		userInfo.Info = string.Empty;
		userInfo.loginType = GFUserInfo.LoginType.NotLogin;
	}
	
	public void CallBinding()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) {
					jcAjustSDKToolkit.CallStatic("Binding",activityContext);
				}	
			}
		}
	}
	
	/// <summary>
	/// LoginCallback uses this answer to choose between guest and Facebook handling.
	/// </summary>
	public bool CallGetAccountGuestOrNot()
	{
		bool value = false;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) {
					value = jcAjustSDKToolkit.CallStatic<bool>("getAccountGuestOrNot",activityContext);
				}	
			}
		}
		
		return value;
	}
	
	
	/// <summary>
	/// Guests get an FBUID of 0 and GuestLogin; anyone else gets the Facebook id from Java and
	/// FBLogin. loginType is set before FBInit because FBInit returns early for any other login
	/// type.
	/// </summary>
	public void LoginCallback(string param)
	{
		userInfo.Info = param;
		Root.Instance.JaldaRexAuthData = userInfo.g_GameId;
		
		if(CallGetAccountGuestOrNot())
		{
			Root.Instance.JaldaRexFBUID = 0;
			userInfo.loginType = GFUserInfo.LoginType.GuestLogin;
		}
		else
		{
			Root.Instance.JaldaRexFBUID = GetFBUID ();
			userInfo.loginType = GFUserInfo.LoginType.FBLogin;

			// A bind made in the game reads the friends now; the intro reads them after its login.
			if (Root.Instance.UserInfo != null)
				FBInit ();
		}
		// DONT_REQUIRE_LISTENER lets the broadcast go out even when no screen is listening.
		Messenger.Broadcast("OnRefreshLoginType", MessengerMode.DONT_REQUIRE_LISTENER);
		
		Debug.Log ("G_GameId : " + userInfo.g_GameId + " JaldaRexAuthData : " + Root.Instance.JaldaRexAuthData + " JaldaRexFBUID : " +  Root.Instance.JaldaRexFBUID);
	}
	
	public void CallOnlineService()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");

			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) {
					jcAjustSDKToolkit.CallStatic ("OnlineServices",activityContext);
				}	
			}
		}
	}
	
	public void InviteFBFriend()
	{
		string AppLinkUrl = NetworkManager.Instance.ServerProperty.FacebookAppInvite;	
		string ImgLinkUrl = "http://cdn.publisher.example/invite/exos2_invite_01.png";
		Debug.Log ("InviteFBFriend  AppLinkUrl :" + AppLinkUrl + "  ImgLinkUrl :" + ImgLinkUrl);

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) {
					jcAjustSDKToolkit.CallStatic ("InviteFBFriend",activityContext,AppLinkUrl,ImgLinkUrl);
				}	
			}	
		}
	}

	/// <summary>
	/// Builds the image URL as base, folder, enum id and ".png", with a localized title and a
	/// description chosen by type. An unknown actor or dungeon id returns before any Java call, and
	/// an unlisted type shares the bare base URL with an empty description.
	/// </summary>
	public void ShareLinkToFB(FB_ShareType type, uint id, List<uint> idList = null)
	{
		string AppLinkUrl = NetworkManager.Instance.ServerProperty.FacebookAppInvite;
		StringBuilder linkUrl = new StringBuilder();
		StringBuilder linkTitle = new StringBuilder();
		StringBuilder linkDesc = new StringBuilder();

		linkUrl.Append("https://screenshots.publisher.example/screenshot/");
		linkTitle.Append(Localization.Localize("MSG_FACEBOOK_SHARE_LINK"));
		switch(type)
		{
		case FB_ShareType.Combine:
			{
				DataActor data = DataActor.GetByID(id);
				if (data == null) return;
				linkUrl.Append("combine/");
				linkUrl.Append(DataActor.GetEnumIDByID(id));
				linkUrl.Append(".png");
				linkDesc.Append(string.Format(
					Localization.Localize("MSG_FACEBOOK_COMBINE_CHARACTER"),
					((EGrade)data.GetGRADE()).ToString(),
					data.GetNAME()));
			}
			break;
		case FB_ShareType.Summon1:
			{
				DataActor data = DataActor.GetByID(id);
				if (data == null) return;
				linkUrl.Append("summon/");
				linkUrl.Append(DataActor.GetEnumIDByID(id));
				linkUrl.Append(".png");
				linkDesc.Append(string.Format(
					Localization.Localize("MSG_FACEBOOK_GACHA_CHARACTER"),
					((EGrade)data.GetGRADE()).ToString(),
					data.GetNAME()));
			}
			break;
		case FB_ShareType.Summon10:
			{
				// For this type idList must be given; its first id picks the image and the grade,
				// and all names are joined, e.g. A, B, C gives "A, B, C".
				if (idList.Count == 0) return;
				DataActor data = DataActor.GetByID(idList[0]);
				if (data == null) return;
				linkUrl.Append("summon/");
				linkUrl.Append(DataActor.GetEnumIDByID(idList[0]));
				linkUrl.Append(".png");
				StringBuilder names = new StringBuilder();
				names.Append(data.GetNAME());
				for(int i=1; i<idList.Count; ++i)
				{
					DataActor next = DataActor.GetByID(idList[i]);
					names.Append(", ");
					names.Append(next.GetNAME());
				}
				linkDesc.Append(string.Format(
					Localization.Localize("MSG_FACEBOOK_GACHA_CHARACTER"),
					((EGrade)data.GetGRADE()).ToString(),
					names));
			}
			break;
		case FB_ShareType.Stage:
			{
				// The image is named after the dungeon's battle area, not the dungeon itself.
				DataDungeon data = DataDungeon.GetByID (id);
				if (data == null) return;
				linkUrl.Append("dungeon/");
				linkUrl.Append (DataBattleArea.GetEnumIDByID (data.GetBATTLEAREA_ID ().GetID ()));
				linkUrl.Append(".png");
				linkDesc.Append(data.GetNAME() + " " + Localization.Localize ("UI_LABEL_DUNGEON_EVENT_Special_CLEAR"));
			}
			break;
		default: break;
		}

		Debug.Log ("ShareLinkToFB  AppLinkUrl :" + AppLinkUrl + "  url :" + linkUrl + "  title :" + linkTitle + "  desc :" + linkDesc);

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = jc.GetStatic<AndroidJavaObject> ("currentActivity");

			using (AndroidJavaClass jcLauncher = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher"))
			{
				if (jcLauncher != null)
				{
					jcLauncher.CallStatic ("ShareLinkToFb", activityContext, AppLinkUrl, linkUrl.ToString(), linkTitle.ToString(), linkDesc.ToString());
				}
			}
		}
	}
	
	/// <summary>
	/// Reads the Java list of app friends and files each one under index 0 or 1 by its Installed
	/// flag. FBInit must have created the dictionaries first, and a Uid already present makes
	/// Dictionary.Add throw. It then asks the server for the installed friends' last dungeons.
	/// </summary>
	public void GetProfilePic()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) 
				{
					AndroidJavaObject jo = jcAjustSDKToolkit.CallStatic<AndroidJavaObject>("FB_getAppFriendlist", activityContext);
					
					int size = jo.Call<int>("size");
					
					for(int i = 0 ; i < size ; i ++)
					{
						AndroidJavaObject jo_App = jo.Call<AndroidJavaObject>("get", i);
						
						string Appid = jo_App.Call<string>("Appid");
						string Uid = jo_App.Call<string>("Uid");
						string Name = jo_App.Call<string>("Name");
						string Picture = jo_App.Call<string>("Picture");
						bool Installed = jo_App.Call<bool>("Installed");

						if(Installed)
							FaceBookFriend[0].Add(Uid, new FB_FriendInfo(Appid, Uid, Name, Picture));
						else
							FaceBookFriend[1].Add(Uid, new FB_FriendInfo(Appid, Uid, Name, Picture));
					}
				}	
			}	
		}
		
		GetFriendLastDungeonID ();
	}

	/// <summary>
	/// Returns 0 when Java gives a null or empty id; a non-numeric id makes ulong.Parse throw.
	/// </summary>
	public ulong GetFBUID()
	{
		ulong FBUID = 0;
		string id = string.Empty;

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");

			using (AndroidJavaClass jcLauncher = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher"))
			{
				if (jcLauncher != null)
				{
					id = jcLauncher.CallStatic<string>("FB_getFBUID", activityContext);
				}
			}
		}

		if (!string.IsNullOrEmpty (id)) {
			FBUID = ulong.Parse (id);
		}

		return FBUID;
	}
	
	/// <summary>
	/// type 0 looks in installed friends and 1 in the others; any other value is out of the array's
	/// range. Returns null when the key is absent.
	/// </summary>
	public FB_FriendInfo GetFriend (string userKey, int type)
	{
		if (!FaceBookFriend[type].ContainsKey (userKey))
			return null;

		return FaceBookFriend[type][userKey];
	}
	
	/// <summary>
	/// Sorts the area's dungeons by ascending id and returns the first installed friend whose last
	/// dungeon matches, so the earliest dungeon wins. Returns null when the area has no dungeons or
	/// nobody matches.
	/// </summary>
	public FB_FriendInfo StageClearFBFriend (uint areaID)
	{
		List<KeyValuePair<uint, DataDungeon>> list = GameHelper.GetDungeonByBattleAreaID (areaID).ToList ();
		list.Sort((left, right) => (int)(left.Value.GetID () - right.Value.GetID ()));
		if (list.Count > 0) {
			List<KeyValuePair<string, FB_FriendInfo>> faceBookList = FaceBookFriend[0].ToList();
			for (int i = 0;  i < list.Count; i++) {
				for (int j = 0;  j < faceBookList.Count; j++) {
					KeyValuePair<string, FB_FriendInfo> type = faceBookList[j];
					if (type.Value.LastDungeonID == list[i].Value.GetID ()) {
						return faceBookList[j].Value;
					}
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Same matching as the overload above, but collects every matching friend in dungeon order;
	/// temp is always a new list, empty when nothing matches.
	/// </summary>
	public void StageClearFBFriend (uint areaID, out List<FB_FriendInfo> temp)
	{
		temp = new List<FB_FriendInfo> ();
		List<KeyValuePair<uint, DataDungeon>> list = GameHelper.GetDungeonByBattleAreaID (areaID).ToList ();
		list.Sort((left, right) => (int)(left.Value.GetID () - right.Value.GetID ()));
		
		if (list.Count > 0) {
			List<KeyValuePair<string, FB_FriendInfo>> faceBookList = FaceBookFriend[0].ToList();
			for (int i = 0;  i < list.Count; i++) {
				for (int j = 0;  j < faceBookList.Count; j++) {
					KeyValuePair<string, FB_FriendInfo> type = faceBookList[j];
					if (type.Value.LastDungeonID == list[i].Value.GetID ()) {
						temp.Add(faceBookList[j].Value);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless the login is a Facebook login; otherwise it discards both old friend
	/// lists before GetProfilePic refills them.
	/// </summary>
	public void FBInit()
	{
		if (Instance.userInfo.loginType != GFUserInfo.LoginType.FBLogin)
			return;
		
		for (int i = 0; i < FaceBookFriend.Length; i++)
		{
			FaceBookFriend[i] = new Dictionary<string,FB_FriendInfo>();
		}

		GetProfilePic ();
	}
	
	/// <summary>
	/// Moves installed friends whose last dungeon is 0 into index 1. The ToList snapshot lets the
	/// loop remove entries from the dictionary it is scanning.
	/// </summary>
	public void FBInstalledCheck()
	{
		List<KeyValuePair<string, FB_FriendInfo>> list = FaceBookFriend[0].ToList ();
		for (int i = 0;  i < list.Count; i++)
		{
			KeyValuePair<string, FB_FriendInfo> element = list[i];
			if(element.Value.LastDungeonID == 0)
			{
				FaceBookFriend[1].Add(list[i].Value.data.Uid, list[i].Value);
				FaceBookFriend[0].Remove(list[i].Key);
			}
		}
	}
	
	/// <summary>
	/// bAlly is true when the player's ally list has the friend's UserKey. UserKey is only set from
	/// the server reply in OnNetworkCallback_GetFriendsLastDungeonID.
	/// </summary>
	public void FBAllyCheck()
	{
		List<KeyValuePair<string, FB_FriendInfo>> list = FaceBookFriend[0].ToList ();
		for (int i = 0;  i < list.Count; i++) {
			if (Root.Instance.UserInfo.GetAlly (list [i].Value.UserKey) != null) {
				KeyValuePair<string, FB_FriendInfo> element = list [i];
				element.Value.bAlly = true;
			} else {
				list [i].Value.bAlly = false;
			}
		}
	}

	/// <summary>
	/// Sends the Uids of installed friends not yet answered as comma-joined batches of up to
	/// FriendCount. For example, 250 pending friends go out as batches of 100, 100 and 50.
	/// </summary>
	public void GetFriendLastDungeonID()
	{	
		if (FaceBookFriend[0].Count == 0) {
			return;
		}
	
		StringBuilder payLoad = new StringBuilder ();
		List<StringBuilder> payLoadGroupList = new List<StringBuilder>();
		int index = 0;
		
		List<KeyValuePair<string, FB_FriendInfo>> list = FaceBookFriend[0].ToList ();

		for (int i = 0; i < list.Count; i++) {
			// Checked before appending, so a batch is closed only when the next id would be the
			// 101st; a final full batch stays in payLoad for the tail call.
			if (index == FriendCount) {
				// Every id is appended with a leading comma, so the first character is dropped to
				// leave a plain list.
				payLoad.Remove (0, 1);
				payLoadGroupList.Add (new StringBuilder (payLoad.ToString ()));
				
				payLoad = new StringBuilder ();
				index = 0;
			}
			KeyValuePair<string, FB_FriendInfo> element = list [i];
			// Friends already answered are skipped and do not count toward the batch size.
			if(!(element.Value.bLoadLastDungeonID)){
				payLoad.Append (",");
				payLoad.Append (list [i].Value.data.Uid);
				index++;
			}
		}
		
		for (int i=0; i<payLoadGroupList.Count; i++) {
			NetworkManager.Instance.Call (OnNetworkCallback_GetFriendsLastDungeonID, "FacebookService.getFriendsLastDungeonID",payLoadGroupList[i].ToString());
		}

		// Sends the remaining ids; when nothing is left pending, payLoad is empty and no call is
		// made.
		if (payLoad.ToString()!=string.Empty){
			payLoad.Remove (0, 1);
			NetworkManager.Instance.Call (OnNetworkCallback_GetFriendsLastDungeonID, "FacebookService.getFriendsLastDungeonID",payLoad.ToString());
		}
	}
	
	public void CallbackInviteFBFriend(string result)
	{
		Debug.Log("CallbackInviteFBFriend  : "  + result);
		
		// Rewards are processed at most once per day, based on the stored FacebookInviteTime.
		if(!(TimeHelper.IsChangeDay(Root.Instance.UserInfo.FacebookInviteTime, "inviteFacebookFriend" )))
			return;
		
		// Any completion results are added as a payload before the inviteFriendsAll call that
		// follows.
		string checkCompletions = CompletionHelper.checkCompletion (ECompletionType.FacebookInviteFriend, "0", 1);
		if (checkCompletions != string.Empty) {
			checkCompletions = CompletionHelper.Distinct (checkCompletions);
			NetworkManager.Instance.AddPayload ("checkCompletions", new object[] { checkCompletions });
		}
		
		NetworkManager.Instance.Call (OnNetworkCallback_inviteFriendsAll, "FacebookService.inviteFriendsAll");
	}
	
	public void CallbackInviteFBFriendFail(string result)
	{
		Debug.Log("CallbackInviteFBFriendFail  : "  + result);
	}
	
	public void CallbackShareLink(string result)
	{
		Debug.Log("CallbackShareLink  : "  + result);

		// Unlike invites, a share is not limited per day.
		string checkCompletions = CompletionHelper.checkCompletion (ECompletionType.FaceBookShareLink, "0", 1);
		if (checkCompletions != string.Empty) {
			checkCompletions = CompletionHelper.Distinct (checkCompletions);
			NetworkManager.Instance.AddPayload ("checkCompletions", new object[] { checkCompletions });
		}

		NetworkManager.Instance.Call (OnNetworkCallback_shareLink, "FacebookService.shareLink");
	}
	
	public void CallbackShareLinkFail(string result)
	{
		Debug.Log("CallbackShareLinkFail  : "  + result);
	}

	/// <summary>
	/// Parses a JSON reply with invitable_friends and friends sections, each holding a data list of
	/// entries with name, id and picture.data.url. Invitable friends go to index 1 and friends to
	/// index 0, with an empty Appid, and the last-dungeon request follows.
	/// </summary>
	public void CallbackFacebookGetFriends(string result) 
	{
		Debug.Log("CallbackFacebookGetFriends : ");
		
		Hashtable rHash = MiniJsonExtensions.hashtableFromJson(result);
		
		Hashtable data = (Hashtable)rHash["invitable_friends"];
		
		if (null != data)
		{
			ArrayList list = (ArrayList)data["data"];
			
			if (null != list)
			{
				for(int i = 0 ; i < list.Count ; i ++ )
				{
					Hashtable dataMiddle = (Hashtable)list[i];
					
					string name = dataMiddle["name"].ToString();
					
					if(name == null){
						Debug.LogError("InvitableFriends data Name null  : " );
						continue;
					}
						
					string Uid = dataMiddle["id"].ToString();
					
					if(Uid == null){
						Debug.LogError("InvitableFriends data Uid null  : " );
						continue;
					}
					
					Hashtable dataMiddleOne = (Hashtable)dataMiddle["picture"];
					Hashtable dataMiddleTwo = (Hashtable)dataMiddleOne["data"];
					
					string url = dataMiddleTwo["url"].ToString();
					
					if(url == null){
						Debug.LogError("InvitableFriends data Url null  : " );
						continue;
					}
					
					FaceBookFriend[1].Add(Uid, new FB_FriendInfo(string.Empty, Uid, name, url));
				}
			}
		}
		
		Hashtable friends = (Hashtable)rHash["friends"];
		
		if(null != friends){
			
			ArrayList list = (ArrayList)friends["data"];
			
			if (null != list)
			{				
				for(int i = 0 ; i < list.Count ; i ++ )
				{
					Hashtable dataMiddle = (Hashtable)list[i];
					
					string name = dataMiddle["name"].ToString();
					
					if(name == null){
						Debug.LogError("Friends data Name null  : " );
						continue;
					}
					
					string Uid = dataMiddle["id"].ToString();
					
					if(Uid == null){
						Debug.LogError("Friends data Uid null  : " );
						continue;
					}

					Hashtable dataMiddleOne = (Hashtable)dataMiddle["picture"];
					Hashtable dataMiddleTwo = (Hashtable)dataMiddleOne["data"];
					
					string url = dataMiddleTwo["url"].ToString();
					
					if(url == null){
						Debug.LogError("Friends data Url null  : " );
						continue;
					}
					
					FaceBookFriend[0].Add(Uid, new FB_FriendInfo(string.Empty, Uid, name, url));
				}
			}
		}
			
		GetFriendLastDungeonID ();
	}

	/// <summary>
	/// Marks each returned friend as answered. A missing lastDungeonID stores 0, which
	/// FBInstalledCheck later treats as not installed; otherwise nickname, dungeon, user key and
	/// exp are parsed. Ids not in index 0 are ignored.
	/// </summary>
	void OnNetworkCallback_GetFriendsLastDungeonID(Hashtable result)
	{
		
		ArrayList arr =(ArrayList) result["facebookFriendInfo"];
		for (int i = 0; i < arr.Count; i++) {
			Hashtable temp = arr[i] as Hashtable;
		
			string channelUserID = temp["facebookID"].ToString();
			
			if(channelUserID == null){
				Debug.LogError("GetFriendsLastDungeonID channelUserID is null" );
				continue;
			}
			
			if (FaceBookFriend[0].ContainsKey(channelUserID)){
				FaceBookFriend[0][channelUserID].bLoadLastDungeonID = true;
				if( temp["lastDungeonID"] == null ) {
					FaceBookFriend[0][channelUserID].LastDungeonID = 0;
				} else {					
					FaceBookFriend[0][channelUserID].NickName = temp["nickName"].ToString();
					FaceBookFriend[0][channelUserID].LastDungeonID = uint.Parse(temp["lastDungeonID"].ToString());
					FaceBookFriend[0][channelUserID].UserKey = uint.Parse(temp["userKey"].ToString());
					FaceBookFriend[0][channelUserID].Exp = int.Parse(temp["exp"].ToString());
				}
			}
		}
	}
	/// <summary>
	/// Storing the invite time only on "ok" feeds the once-per-day check in CallbackInviteFBFriend.
	/// </summary>
	void OnNetworkCallback_inviteFriendsAll(Hashtable result)
	{
		if( (result["result"].ToString()) == "ok" ){
			Root.Instance.UserInfo.SettingFacebookInviteTime();
		}
	}
	
	void OnNetworkCallback_shareLink(Hashtable result)
	{
		if( (result["result"].ToString()) == "ok" ){
			
		}
	}
#region  MyCard
	/// <summary>
	/// Opens the Java billing flow with an empty first argument and "0".
	/// </summary>
	public void MyCardBilling()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.jaldarex.gfexos2.Launcher")) 
			{
				if (jcAjustSDKToolkit != null) 
				{
					jcAjustSDKToolkit.CallStatic("Billing", string.Empty, "0", activityContext);
				}
			}
		}
	}

	/// <summary>
	/// Adds the purchased amount to the stored coin total, e.g. 150 held plus "50" gives 200. A
	/// non-numeric value makes int.Parse throw before anything changes.
	/// </summary>
	public void BillingResultCallback(string coin)
	{
		Debug.LogError("BillingResultCallback coin : " + coin + "  MyCardCoin  : " + Root.Instance.UserInfo.MyCardCoin);
		int value = Root.Instance.UserInfo.MyCardCoin+ int.Parse(coin);
		Root.Instance.UserInfo.SetMyCardCoin(value);
		
		string reward = string.Format(Localization.Localize("MSG_SHOP_BUY_MYCARD_SUCCEEDED"),coin);
		MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", reward, "CONFIRM");
		
		Messenger.Broadcast("RefreshMyCardCoin", MessengerMode.DONT_REQUIRE_LISTENER);
	}
#endregion
	
#region GF Station
	public void SendEvent(GF_EVENT_TYPE type)
	{
		// Tracking is sent only for the two GF server types; all other builds return at once.
		if (Root.Instance.buildSettings.serverType != BuildSettings.ServerType.Staging_GF &&
		    Root.Instance.buildSettings.serverType != BuildSettings.ServerType.Production_GF)
			return;
		
		string userKey = Root.Instance.UserInfo.Nickname;
		string userLelvel = Root.Instance.UserInfo.Level.ToString();
		string eventName = type.ToString();
		string eventValue = string.Empty;
		
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			
			using (AndroidJavaClass jcLauncher = new AndroidJavaClass  ("com.jaldarex.gfexos2.Launcher"))
			{
				if (jcLauncher != null)
				{
					string[] paramObj = new string[]{userKey, userLelvel};
					// The event name fills both key slots, matching the nickname and level values
					// by position.
					string[] paramKwy = new string[]{eventName, eventName};
					jcLauncher.CallStatic ("recordEvent", activityContext, eventName, paramObj, paramKwy);
				}
			}
		}
	}
	
	public void recordCharge(DataShop data, string CostData)
	{
		if (Root.Instance.buildSettings.serverType != BuildSettings.ServerType.Staging_GF &&
		    Root.Instance.buildSettings.serverType != BuildSettings.ServerType.Production_GF)
			return;
		
		string userKey = Root.Instance.UserInfo.Nickname;
		
		string itemId = string.Empty;
		string itemName = string.Empty;
		string vendor = string.Empty;
		float costAmount = 0;
		int quantity = 1;

		itemId = data.GetGOOGLE_STORE_KEY();
		itemName = data.GetDESC();
		// CostData is split on spaces: the first token is the vendor and the last the amount. For
		// example, "USD 4.99" gives USD and 4.99, and an amount that fails to parse stays 0.
		string[] values = CostData.Split(' ');
		if (values.Length > 0)
		{
			vendor = values[0];
			float.TryParse(values[values.Length - 1], out costAmount);
		}

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = jc.GetStatic<AndroidJavaObject> ("currentActivity");

			using (AndroidJavaClass jcLauncher = new AndroidJavaClass  ("com.jaldarex.gfexos2.Launcher"))
			{
				if (jcLauncher != null)
				{
					jcLauncher.CallStatic ("recordCharge", activityContext, "af_purchase", itemId, itemName ,  vendor,   quantity, costAmount);
				}
			}
		}
	}
#endregion
	
#region Google InApp BiLing
	/// <summary>
	/// Sets activityContext, which the purchase calls reuse later, and passes this object's name
	/// and the key to the activity's IabSetup.
	/// </summary>
	public void GoogleInAppInit ()
	{
		Debug.Log ("GoogleInAppInit");
		
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		if (jc == null) {
			Debug.LogError ("androidJavaClass is null!!!!!!");
		}
		
		activityContext = jc.GetStatic<AndroidJavaObject> ("currentActivity");
		
		if (activityContext == null) {
			Debug.LogError ("activityContext is null!!!!!!");
		}
		
		if (null == this.gameObject) {
			Debug.LogError ("gameObject is null!!!!!!");
		}
		
		string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		Debug.Log ("call IabSetup + publicKey : " + base64EncodedPublicKey + " (currentActivity:" + (activityContext == null ? "null" : activityContext.ToString()) + ")");
		activityContext.Call ("IabSetup", gameObject.name, base64EncodedPublicKey, true);
	}
	
	/// <summary>
	/// Purchase flow: Buy sends BuyItem to Java, PurchaseFinished consumes a successful purchase,
	/// ConsumeFinished checks the result, and OnNetworkCallback_ConsumeSuccess builds the payload
	/// for OnCompletePay.
	/// </summary>
	public void Buy (string pid)
	{
		OnNetworkCallback_CheckBuy(pid);
	}
	
	void GoogleBuyItem (string PID, string payload)
	{
		if (activityContext == null)
		{
			Debug.LogError ("activityContext is null!!!!!!");
		}

		Debug.Log ("Call GoogleBuyItem : " + PID);
		activityContext.Call ("BuyItem", PID, payload);
	}
	
	void ConsumeItem (string itemType, string purchaseInfo, string signature)
	{
		if (activityContext == null)
		{
			Debug.LogError ("activityContext is null!!!!!!");
		}

		activityContext.Call ("ConsumeItem", itemType, purchaseInfo, signature);
	}
	
	protected void IabSetupFinished (string result)
	{
		Debug.LogError ("IabSetupFinished : " + result);
	}
	
	protected void QueryInventoryFinished (string result)
	{
		Debug.LogError ("QueryInventoryFinished : " + result);
	}
	
	/// <summary>
	/// A Result of "0" means success and leads to consuming the item. Any other value only hides
	/// the loading screen and sends no OnFailedPay.
	/// </summary>
	protected void PurchaseFinished (string result)
	{
		Debug.LogError ("PurchaseFinished  : " + result);
		
		Hashtable dicPurchaseFinished =  MiniJsonExtensions.hashtableFromJson(result);
		if (null == dicPurchaseFinished) {
			Debug.LogError ("PurchaseFinished  result  == null");
			Root.Instance.CommonUIManager.HideServerLoading();
			return;
		}
		
		string resultValue = dicPurchaseFinished["Result"].ToString ();
		
		if(resultValue != "0")
		{
			Root.Instance.CommonUIManager.HideServerLoading();
		}
		else{
			string itemType = dicPurchaseFinished["itemType"].ToString ();
			string purchaseInfo = dicPurchaseFinished["purchaseInfo"].ToString ();
			string signature = dicPurchaseFinished["signature"].ToString ();
			
			ConsumeItem (itemType, purchaseInfo, signature);
		}
	}
	
	/// <summary>
	/// Unparsable JSON or a non-zero Result hides the loading screen and broadcasts OnFailedPay
	/// with the text "null".
	/// </summary>
	public void ConsumeFinished (string result)
	{
		Debug.LogError ("ConsumeFinished : " + result);
		
		Hashtable dicConsumeFinished =  MiniJsonExtensions.hashtableFromJson(result);
		if (null == dicConsumeFinished) {
			Debug.LogError ("ConsumeFinished  result  == null");
			Root.Instance.CommonUIManager.HideServerLoading();
			Messenger<string>.Broadcast ("OnFailedPay", "null");
			return;
		}
		
		string resultValue = dicConsumeFinished["Result"].ToString ();
		
		if(resultValue != "0")
		{
			Root.Instance.CommonUIManager.HideServerLoading();
			Messenger<string>.Broadcast ("OnFailedPay", "null");
		}
		else{
			OnNetworkCallback_ConsumeSuccess(dicConsumeFinished);
		}
	}
	
	public void OnNetworkCallback_CheckBuy(string pid)
	{
		GoogleBuyItem(pid, "Rhcqhekdprthtm");
	}
	
	/// <summary>
	/// Re-parses the purchaseData JSON, copies its fields into a new table along with the ids, user
	/// key, signature and order id when present, and serializes that table as the server payload.
	/// </summary>
	public void OnNetworkCallback_ConsumeSuccess (Hashtable result)
	{
		string purchaseData = result["purchaseData"].ToString ();
		
		Hashtable data = MiniJsonExtensions.hashtableFromJson (purchaseData);

		if (null == data) {
			Debug.LogError ("purchaseData == null");
			Root.Instance.CommonUIManager.HideServerLoading();
			Messenger<string>.Broadcast ("OnFailedPay", "null");
			return;
		}

		string productId = data ["productId"].ToString ();
		   
		Hashtable entry = new Hashtable();
		entry.Add("packageName", data ["packageName"].ToString ());
		entry.Add("productId", data ["productId"].ToString ());
		entry.Add("purchaseTime", data ["purchaseTime"].ToString ());
		entry.Add("purchaseState", data ["purchaseState"].ToString ());
		entry.Add("developerPayload", data ["developerPayload"].ToString ());
		entry.Add("purchaseToken", data ["purchaseToken"].ToString ());
		
		entry.Add("payMarketId", 2);			// Google Market ID 		Define in Server
		entry.Add("payPlatformId", 1);    		// Mobile Platform ID 		Define in Server
		entry.Add("userKey", Root.Instance.UserInfo.Key);
		entry.Add("purchaseData", result["purchaseData"].ToString ());
		if (result.ContainsKey ("signature"))
			entry.Add("receipt", result["signature"].ToString ());
		else
			Debug.LogError ("Not signature");
		if (result.ContainsKey ("OrderId") && !string.IsNullOrEmpty(result["OrderId"].ToString ()))
			entry.Add("orderId", result["OrderId"].ToString ());
		else	
			Debug.LogError ("Not OrderId");

		string payLoad = LitJson.JsonMapper.ToJson (entry);

		Debug.LogError("purchaseData : " + payLoad);

		DataShop callbackData = null;

		// Takes the first shop row whose store key equals the purchased productId; with no match
		// the purchase is reported as failed.
		var shopDatas = DataShop.GetDicDataShop().Values;
		foreach (var data_shop in shopDatas) 
		{
			if(data_shop.GetGOOGLE_STORE_KEY() == productId)
			{
				callbackData = data_shop;
				break;
			}
		}
		
		if (callbackData != null) {
			// The third argument is true only for shop category 8.
			Messenger<string, string, bool>.Broadcast ("OnCompletePay", payLoad, productId, callbackData.GetCATEGORY() == 8u);
			
			callbackData = null;
		}
		else
		{
			Root.Instance.CommonUIManager.HideServerLoading();
			Messenger<string>.Broadcast ("OnFailedPay", productId);
			Debug.LogError("can not find product: " + productId);
		}
	}
#endregion

#region Google GCM
	/// <summary>
	/// Does nothing unless the server enables push. The device id comes from the push service,
	/// falling back to Unity's deviceUniqueIdentifier; it is stored in uuid before registration
	/// starts.
	/// </summary>
	public void startGCM ()
	{
		int isServerPush = NetworkManager.Instance.ServerProperty.GameExtraInfos<int> ("etc", "isServerPush");
		if (isServerPush <= 0)
		    return;

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.alviria.push.GCMIntentService")) 
			{
				if (jcAjustSDKToolkit != null) {
					uuid = jcAjustSDKToolkit.CallStatic<string> ("getDeviceUniqueId", activityContext);
				}	
			}	
		}
			
		
		if(string.IsNullOrEmpty(uuid))
		uuid = SystemInfo.deviceUniqueIdentifier;
			
		Debug.Log ("gcm register deviceUniqueIdentifier: " + uuid);
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{
			activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
			
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass("com.alviria.push.GCMIntentService")) 
			{
				if (jcAjustSDKToolkit != null) {
					jcAjustSDKToolkit.CallStatic ("startGCM", activityContext, "YOUR_GCM_SENDER_ID" , "MyCardBilling");
				}	
			}	
		}
	}
	
	/// <summary>
	/// Reads the current registration id and reports it through onGCMRegistered, or through
	/// onGCMError when it is empty.
	/// </summary>
	public void updateGCM ()
	{
		int isServerPush = NetworkManager.Instance.ServerProperty.GameExtraInfos<int> ("etc", "isServerPush");
		if (isServerPush <= 0)
		    return;
		
		string regId = string.Empty;
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activityContext = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			using (AndroidJavaClass jcAjustSDKToolkit = new AndroidJavaClass  ("com.google.android.gcm.GCMRegistrar")) 
			{
				if (jcAjustSDKToolkit != null) {
					regId = jcAjustSDKToolkit.CallStatic<string>("getRegistrationId", activityContext);
				}	
			}
		}

		if (!string.IsNullOrEmpty (regId))
			onGCMRegistered (regId);
		else
			onGCMError ("error: regId is empty.");
	}
	
	public void onGCMRegistered (string regId) 
	{
		int isServerPush = NetworkManager.Instance.ServerProperty.GameExtraInfos<int> ("etc", "isServerPush");
		if (isServerPush <= 0)
		    return;
		
		Debug.Log("onGCMRegistered: " + regId);
		
		// Sends the device id, store type, registration id and the push-alarm setting as 1 or 0;
		// the server reply is ignored.
		NetworkManager.Instance.Call ( (Hashtable data) => {
				return;
				}
			, "UserService.addDeviceInfo", uuid, Root.Instance.buildSettings.storeType.ToString (), regId, SettingPrefs.Instance.PushAlarm ? 1 : 0
		);
		
	}

	public void onGCMError (string errorId) 
	{
		int isServerPush = NetworkManager.Instance.ServerProperty.GameExtraInfos<int> ("etc", "isServerPush");
		if (isServerPush <= 0)
		    return;
		
		Debug.LogError("onGCMError: " + errorId);

		// Sends the error text in the registration-id slot with the push flag forced to 0.
		NetworkManager.Instance.Call ( (Hashtable data) => {
				return;
				}
			, "UserService.addDeviceInfo", uuid, Root.Instance.buildSettings.storeType.ToString (), errorId, 0
		);
	}

	public void onGCMUnregistered(string regId) 
	{
		int isServerPush = NetworkManager.Instance.ServerProperty.GameExtraInfos<int> ("etc", "isServerPush");
		if (isServerPush <= 0)
		    return;

		Debug.Log("onGCMUnregistered: " + regId);

		// Unregistering reports the id with the push flag 0, whatever the alarm setting is.
		NetworkManager.Instance.Call ( (Hashtable data) => {
				return;
				}
			, "UserService.addDeviceInfo", uuid, Root.Instance.buildSettings.storeType.ToString (), regId, 0
		);
	}
	#endregion
}
