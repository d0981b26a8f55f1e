/*
 * Drives a chat connection in two stages. While no chat address is known, the polled connection
 * check connects to a manager endpoint and sends Authorize. The manager's reply supplies the chat
 * IP, port and channel, then drops that socket so the next check connects to the chat server
 * itself and enters the channel. A private State value, changed by connect callbacks, disconnect
 * and socket-error handlers and error replies, gates reconnecting, keep-alives and chat-only
 * requests. Handlers subscribed in Start turn server replies into Messenger broadcasts and updates
 * to user, arena, tournament, raid and shop data, while BufferBlock slides unparsed receive bytes
 * to the front of a second chunk and StreamingCryptTable hands out table bytes at a wrapping
 * cursor.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using Protocol;
using System.Text.RegularExpressions;

public class ChatNetworkInterface : BaseNetworkInterface 
{
	private const float KEEPALIVE_TIME = 30.0f;
	/// <summary>
	/// Minimum number of seconds between two server notices shown from keep-alive events; the check
	/// is in OnKeepAlive.
	/// </summary>
	private const float NOTICE_DELAY_TIME = 600.0f;

	/// <summary>
	/// UpdateConnection starts a connect only from NONE or DISCONNECTED. TRY_CONNECT is set before
	/// a socket connect, and MANAGER_CONNECTED and CHAT_CONNECTED are set by the two connect
	/// callbacks. CHANGE_CHANNEL marks a switch to another server, and DELAY_DISCONNECTED marks a
	/// timed disconnect that is still pending.
	/// </summary>
	private enum State
	{ 
 		NONE,
		TRY_CONNECT, 
		MANAGER_CONNECTED, 
		CHAT_CONNECTED,
		CHANGE_CHANNEL,
		DISCONNECTED,     
		DELAY_DISCONNECTED, 
	}

	/// <summary>
	/// Seconds between connection checks in Update, while keep-alives go out every 10 seconds.
	/// </summary>
	private float updateConnectionPeriod = 0.5f;
	private float lastUpdateConnectionTime = 0;
	
	private float updateSendKeepAlivePeriod = 10;
	private float lastUpdateSendKeepAliveTime = 0;
	
	/// <summary>
	/// Starts as NONE, so the first connection check may connect.
	/// </summary>
	private State state;
	private int channelNo = 0;
	private float recvKeepAliveTime = 0;
	/// <summary>
	/// Realtime at which the last notice was broadcast; 0 means none yet, so the first notice
	/// passes the rate limit.
	/// </summary>
	private float recvNoticeTime = 0;
	
	/// <summary> Network Properties </summary>
	public ChatServer ChatServer {get; private set;}
	/// <summary>
	/// An empty value means the chat address is unknown, which sends Connect through the manager.
	/// OnAuthorize and OnChangeChannel fill it, and initChatServer clears it.
	/// </summary>
	public string ChatServerIP {get; set;}
	public int ChatServerPort {get; set;}
	public string ChatManagerIP {get; set;}
	public int ChatManagerPort {get; set;}
    /// <summary>
    /// Sent with Authorize and EnterChannel; set by OnAuthorize and OnChangeChannel and reset to 0
    /// by error 101 on the chat link.
    /// </summary>
    public int ChannelNo {get; set;}
    public int MaxChannelCount {get; set;}
	/// <summary>
	/// Remembers the UIHeroTournament reset flag between keep-alives, so the reward is requested
	/// once when that flag goes from set to cleared.
	/// </summary>
	public bool IsHeroTournamentUpdating { get; set; }
	
	public ChatNetworkInterface() : base()
	{
	}

	/// <summary>
	/// Takes the shared ChatServer from NetworkManager and subscribes each reply handler to it. It
	/// clears both addresses, so ConnectToManager sends nothing until ChatManagerIP is set from
	/// outside.
	/// </summary>
	public void Start()
	{
		IsHeroTournamentUpdating = false;

		ChatServer = NetworkManager.Instance.ChatServer;

		ChatServer.OnParseException += OnParseException;
		ChatServer.OnDisconnect += OnDisconnect;
		ChatServer.Socket.OnSocketError += OnSocketError;
		ChatServer.OnAuthorize += OnAuthorize;
		ChatServer.OnEnterChannel += OnEnterChannel;
		ChatServer.OnChangeChannel += OnChangeChannel;
		ChatServer.OnGetNextArenaRankUpdateDateTime += OnGetNextArenaRankUpdateDateTime;
		ChatServer.OnKeepAlive += OnKeepAlive;
		ChatServer.OnSendMessage += OnSendMessage;
        ChatServer.OnGetOnlineAllies += OnGetOnlineAllies;
        ChatServer.OnInviteUser += OnInviteUser;
        ChatServer.OnRejectUser += OnRejectUser;
        ChatServer.OnError += OnError;

		this.initChatServer();
		ChatManagerIP = string.Empty;
		ChatManagerPort = 0;
        // Default until the manager's Authorize reply supplies the real count.
        MaxChannelCount = 1000;
	}

	private void initChatServer()
	{
		ChatServerIP = string.Empty;
		ChatServerPort = 0;
	}
	
	/// <summary>
	/// Pumps ChatServer first, so queued sends go out and socket completions fire, then runs two
	/// independent realtime timers. Because both last times start at 0, the first call after 10 and
	/// 0.5 seconds of runtime fires each timer at once.
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		if(ChatServer != null)
		{
			ChatServer.Update();
		}
		
		// Send KeepAlive
		if(lastUpdateSendKeepAliveTime + updateSendKeepAlivePeriod < Time.realtimeSinceStartup)
		{
			// The timer restarts even when SendKeepAlive declines to send, so attempts stay 10
			// seconds apart.
			lastUpdateSendKeepAliveTime = Time.realtimeSinceStartup;
			
			SendKeepAlive();
		}
		
		// Check Connection
		if(lastUpdateConnectionTime + updateConnectionPeriod < Time.realtimeSinceStartup)
		{
			lastUpdateConnectionTime = Time.realtimeSinceStartup;
			
			UpdateConnection();
		}
	}

	/// <summary>
	/// Only a down socket in NONE or DISCONNECTED triggers Connect. A pending connect or a pending
	/// delayed disconnect therefore waits for its callback instead of starting a second connection.
	/// </summary>
	private void UpdateConnection()
	{
		if(AvailableInternet() == false)
		{
			Debug.Log("AvailableInternet() is false");
			return;
		}

		if(ChatServer.Socket.IsConnected() == false)
		{
			if(state == State.NONE || state == State.DISCONNECTED)
			{
				this.Connect();
			}
		}
	}

	/// <summary>
	/// Picks the stage by ChatServerIP: an empty value goes to the manager first, otherwise the
	/// address from OnAuthorize or OnChangeChannel is reused directly.
	/// </summary>
	public void Connect()
	{
		if(ChatServerIP == string.Empty)
		{
			this.ConnectToManager();
		}
		else
		{
			this.ConnectToChatServer();
		}
	}

	/// <summary>
	/// Returns without connecting until there is a user with a non-zero key and a manager IP, so
	/// checks made before login send nothing.
	/// </summary>
	public void ConnectToManager()
	{
		if(Root.Instance.UserInfo == null || Root.Instance.UserInfo.Key == 0)
		{
			return;
		}
		
		if(ChatManagerIP == string.Empty)
		{
			return;
		}
		
		// OnConnect is assigned rather than added to, so only the handler for the current stage
		// runs when this connect completes.
		ChatServer.OnConnect = OnConnectChatServerManager;

		// TRY_CONNECT keeps UpdateConnection from starting another connect while this one is
		// pending.
		state = State.TRY_CONNECT;
		ChatServer.Connect(ChatManagerIP, ChatManagerPort);
	}
	
	public void ConnectToChatServer()
	{
		if(Root.Instance.UserInfo == null || Root.Instance.UserInfo.Key == 0)
		{
			return;
		}
		
		if(ChatServerIP == string.Empty)
		{
			return;
		}

		Debug.Log("ConnectToChatServer() : " + ChatServerIP + " , " + ChatServerPort);
		ChatServer.OnConnect = OnConnectChatServer;
		
		state = State.TRY_CONNECT;
		ChatServer.Connect(ChatServerIP, ChatServerPort);
	}	
	
	public bool AvailableInternet()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Gate for chat-only requests: it returns true only in CHAT_CONNECTED with network
	/// reachability, so a manager connection is not enough.
	/// </summary>
	public bool CanSendToChatServer()
	{
		if(state != State.CHAT_CONNECTED || AvailableInternet() == false)
		{
			return false;
		}
		
		return true;
	}
	
	private void OnParseException(Exception exception)
	{
		Debug.LogError("OnParseException : " + exception.Message);
		Debug.LogError("OnParseException : " + exception.StackTrace);	
	}

	/// <summary>
	/// Manager stage: sends Authorize with the account, user and session keys and the wanted
	/// channel, and the reply arrives in OnAuthorize.
	/// </summary>
	private void OnConnectChatServerManager()
	{
		recvKeepAliveTime = Time.realtimeSinceStartup;
		state = State.MANAGER_CONNECTED;
		ChatServer.Sender.Authorize(NetworkManager.Instance.ServerProperty.AccountKey, Root.Instance.UserInfo.Key, NetworkManager.Instance.ServerProperty.SessionKey, ChannelNo);
	}
	
	/// <summary>
	/// Chat stage: makes the link usable for sends and enters ChannelNo, and the result comes back
	/// through OnEnterChannel.
	/// </summary>
	private void OnConnectChatServer()
	{
		recvKeepAliveTime = Time.realtimeSinceStartup;
		state = State.CHAT_CONNECTED;

		ChatServer.Sender.EnterChannel(Root.Instance.UserInfo.Key, ChannelNo);
	}

	/// <summary>
	/// The chat address is cleared only when a chat link drops, so the next connection goes back
	/// through the manager. After a manager disconnect or during CHANGE_CHANNEL, the stored address
	/// is kept, so the next Connect goes straight to that chat server.
	/// </summary>
	private void OnDisconnect()
	{
		if(state == State.CHAT_CONNECTED)
		{
			this.initChatServer();
		}

		state = State.DISCONNECTED;
		recvKeepAliveTime = 0;
		// Cancels any pending delayed disconnect, since the link is already down.
		NetworkManager.Instance.CancelInvoke("OnChatDelayDisconnected");
	}

	/// <summary>
	/// Same handling as OnDisconnect, triggered by a failed socket operation instead.
	/// </summary>
	private void OnSocketError(SocketError error)
	{
		if(state == State.CHAT_CONNECTED)
		{
			this.initChatServer();
		}
		
		state = State.DISCONNECTED;
		recvKeepAliveTime = 0;
		NetworkManager.Instance.CancelInvoke("OnChatDelayDisconnected");
	}

    /// <summary>
    /// Manager reply: stores the assigned channel and chat address, then drops the manager socket.
    /// Because state is still MANAGER_CONNECTED when the disconnect handler runs, the address is
    /// kept and the next connection check connects to the chat server. Server dates are parsed into
    /// ServerProperty.
    /// </summary>
    public bool OnAuthorize(int channelNo, string ip, int port, int maxChannelCount, string currentDateTime, string nextArenaRankUpdateDateTime, string nextHeroTournamentRankUpdateDateTime)
	{
		Debug.Log(string.Format("OnAuthorize channelNo({0}) maxChannelCount({5}) ip({1}) port({2}) now({4}) arenaRank({3}) heroTournamentRank({6})",
            channelNo, ip, port, nextArenaRankUpdateDateTime, currentDateTime, maxChannelCount, nextHeroTournamentRankUpdateDateTime));
		this.ChannelNo = channelNo;
		ChatServerIP = ip;
		ChatServerPort = port;
		
		ChatServer.Disconnect();

        MaxChannelCount = maxChannelCount;
		// Server date strings are parsed with the invariant culture, so the device locale does not
		// affect them.
		NetworkManager.Instance.ServerProperty.NextArenaRankUpdateDateTime = Convert.ToDateTime(nextArenaRankUpdateDateTime, CultureInfo.InvariantCulture);
		NetworkManager.Instance.ServerProperty.NextHeroTournamentRankUpdateDateTime = Convert.ToDateTime(nextHeroTournamentRankUpdateDateTime, CultureInfo.InvariantCulture);
		NetworkManager.Instance.ServerProperty.ChatServerTime = Convert.ToDateTime(currentDateTime, CultureInfo.InvariantCulture);
		// Records the local clock at the moment the server time arrived, pairing it with
		// ChatServerTime.
		TimeHelper.localStartTimeForChatServer = DateTime.Now;
		return true;
	}

	/// <summary>
	/// Relays the enter-channel result under the same message name that OnChangeChannel uses for a
	/// switch on the same server.
	/// </summary>
	public bool OnEnterChannel(int result)
	{
		Debug.Log(string.Format("OnEnterChannel result:{0}", result));
		Messenger<int>.Broadcast("OnChangeChannel", result);
		return true;
	}

	private static string EncodeNonAsciiCharacters(string value) {
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (char c in value) {
			if (c > 127) {
				// This character is too big for ASCII
				string encodedValue = "\\u" + ((int)c).ToString("x4");
				sb.Append(encodedValue);
			} else{
				sb.Append(c);
			}
		}
		return sb.ToString();
	}

	// E.g. "\u00E6"
	private static string DecodeEncodedNonAsciiCharacters(string value) {
		return Regex.Replace(
			value,
			@"\\u(?<Value>[a-zA-Z0-9]{4})",
			m => {
			return ((char)int.Parse(m.Groups["Value"].Value, NumberStyles.HexNumber)).ToString();
		});
	}

	/// <summary>
	/// Handles the reward reply after an arena rank reset. It returns when rewardArenaTitle is
	/// absent; otherwise it stores the title and match count, checks completion only for a non-zero
	/// title and asks the UI to refresh.
	/// </summary>
	private void OnNetworkCallback_GetMyArenaReward(Hashtable result)
	{
		if(result.ContainsKey("rewardArenaTitle") == false) {
			return;
		}

		int score = int.Parse((string)result["rewardArenaTitle"]);
		
		Root.Instance.UserInfo.ArenaTitle = score;
		Root.Instance.UserInfo.ArenaRecord.totalMatchCount = int.Parse((string)result["totalMatchCount"]);

		string completion = Root.Instance.UserInfo.ArenaTitle != 0 ? 
			CompletionHelper.checkCompletion(ECompletionType.ArenaTitle, Root.Instance.UserInfo.ArenaTitle.ToString()):
			string.Empty;
		
		CompletionHelper.Send(completion);
		
		if(Root.Instance.UserInfo != null)
		{
			Messenger.Broadcast("RefreshInfo", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	private void OnNetworkCallback_GetMyHeroTournamentReward(Hashtable result)
	{
	}

	/// <summary>
	/// Handles the periodic keep-alive reply, which carries the arena rank reset flag, wheel
	/// counts, a game status JSON array and an events JSON array.
	/// </summary>
	public bool OnKeepAlive(int wheelOfDestinyTotalCount, int wheelOfDestinyCurrentCount, string eventsString, string gameStatusString, bool isUpdatingArenaRank)
	{
		Debug.Log(string.Format("OnKeepAlive wheelOfDestinyTotalCount({0}) wheelOfDestinyCurrentCount({1}) events({2}) gameStatus({3}) isUpdatingArenaRank({4}) ",
            wheelOfDestinyTotalCount, wheelOfDestinyCurrentCount, eventsString, gameStatusString, isUpdatingArenaRank));

		Messenger<bool>.Broadcast("OnResetArenaRank", isUpdatingArenaRank, MessengerMode.DONT_REQUIRE_LISTENER);
		// Compares the stored arena reset flag with the new one. A change from true to false means
		// the rank update finished, so the player's reward is fetched once.
		bool wasResetArenaRank = UIArena.GetIsResetArenaRank();
		UIArena.SetIsResetArenaRank(isUpdatingArenaRank);
		if(wasResetArenaRank == true && isUpdatingArenaRank == false) {
			NetworkManager.Instance.CallNoRetry(
				OnNetworkCallback_GetMyArenaReward,
				"ArenaService.getMyArenaReward");
		}

		// Uses two-step edge detection for the hero tournament. The first keep-alive that sees the
		// UI flag set arms IsHeroTournamentUpdating, and the first one that sees it cleared
		// afterwards disarms it and requests the reward. Unlike the arena case, this code reads
		// the flag but does not write it.
		bool wasResetHeroTournamentRank = UIHeroTournament.IsResetHeroTournamentRank;
		if (false == IsHeroTournamentUpdating && true == wasResetHeroTournamentRank)
		{
			IsHeroTournamentUpdating = true;
		}
		else if (true == IsHeroTournamentUpdating && false == wasResetHeroTournamentRank)
		{
			IsHeroTournamentUpdating = false;
			NetworkManager.Instance.CallNoRetry(OnNetworkCallback_GetMyHeroTournamentReward, "HeroTournamentService.getMyHeroTournamentReward");
		}
		
		recvKeepAliveTime = Time.realtimeSinceStartup;

		Root.Instance.Destiny.Max = wheelOfDestinyTotalCount;
		Root.Instance.Destiny.Current = wheelOfDestinyCurrentCount;
		if(UIWheelOfDestiny.enable) {
			Messenger.Broadcast("SyncWheelOfDestiny", MessengerMode.DONT_REQUIRE_LISTENER);
		}
		
		// Only the first object of the status array is checked.
		if(gameStatusString.Length > 0)
		{
			ArrayList jarr = (ArrayList)MiniJSON.jsonDecode(gameStatusString);
			Hashtable jtabel = (Hashtable)jarr[0];
			NetworkHelper.CheckGameStatus(jtabel);
		}
		
		if(eventsString.Length > 0)
		{
			eventsString = DecodeEncodedNonAsciiCharacters(eventsString);

			ArrayList jarr = (ArrayList)MiniJSON.jsonDecode(eventsString);
			
			// Routes each event by mainType: 0 is a notice, 1 a completion, 3 a shop completion,
			// and other values are only logged. The whole list then goes to HotTime.Sync.
			foreach(Hashtable jtabel in jarr)
			{
				string stroreType = (string)jtabel["storeType"];
				string language = (string)jtabel["language"];
				
				// Numeric fields are unboxed as long before narrowing, so any other boxed number
				// type makes the cast throw.
				int mainType = (int)(long)jtabel["mainType"];		// ESynchronizeType
				int subType = (int)(long)jtabel["subType"];			// EActorCompletionType

				if(mainType == 0)
				{
					string strContents = (string)jtabel["contents"];

					// Allows at most one notice per 600 seconds. With one shown at t=100, a notice
					// at t=650 is dropped (550 s) and one at t=701 is shown (601 s).
					if(recvNoticeTime <= 0 || Time.realtimeSinceStartup - recvNoticeTime > NOTICE_DELAY_TIME)
					{
						Messenger<UIChatting.ChatData>.Broadcast("OnAddNoticeMessage", new UIChatting.ChatData(0, 0, string.Empty, strContents, ChatMessageType.Notice, false));
						recvNoticeTime = Time.realtimeSinceStartup;
					}
				}
				else if(mainType == 1)
				{
					uint eventKey = (uint)(long)jtabel["eventKey"];
					// Adds a completion only for a key not yet known and only when its contents
					// decode to a JSON object, so repeated keep-alives carrying the same event add
					// it once.
					CompletionInfo info = Root.Instance.UserInfo.GetCompletion(eventKey);

					if(info == null) {
						string jstring = (string)jtabel["contents"];
						Hashtable contents = MiniJSON.jsonDecode(jstring) as Hashtable;
						
						// validate contents
						if(contents != null) {
							Root.Instance.UserInfo.AddCompletion(jtabel);		// recv eventKey
						}
					}
					else {
						Hashtable contents = MiniJsonExtensions.hashtableFromJson(jtabel["contents"].ToString());
					}
				}
				else if (mainType == 3)
				{
					// Applies the same new-key and valid-contents check as mainType 1, but adds
					// through the shop path.
					uint eventKey = (uint)(long)jtabel["eventKey"];
					if(Root.Instance.UserInfo.GetCompletion(eventKey) == null) 
					{
						string jstring = (string)jtabel["contents"];
						Hashtable contents = MiniJSON.jsonDecode(jstring) as Hashtable;
						
						// validate contents
						if(contents != null) 
						{
							Root.Instance.UserInfo.AddCompletionByShop(jtabel);
						}
					}
				}
				
				Debug.Log(jtabel);
			}

			// Runs for every non-empty events string, whatever the event types were.
			HotTime.Sync(jarr);
			
			UIShop.ShopRefreshEvent();
		}

		return true;
	}

	public bool OnGetNextArenaRankUpdateDateTime(string nextArenaRankUpdateDateTime)
	{
		Debug.Log(string.Format("OnGetNextArenaRankUpdateDateTime ({0})", nextArenaRankUpdateDateTime));
		return true;
	}
	
	/// <summary>
	/// A port of 0, or the same IP and port as now, means the channel lives on the current server,
	/// so a broadcast is enough. Otherwise the state becomes CHANGE_CHANNEL and the new address is
	/// stored before disconnecting. The disconnect handler then keeps the address, and the next
	/// connection check connects there and enters ChannelNo.
	/// </summary>
	public bool OnChangeChannel(int channelNo, string ip, int port)
	{
		Debug.Log(string.Format("OnChangeChannel channelNo:{0} ip:{1} port:{2}", channelNo, ip, port));
		this.ChannelNo = channelNo;
		
		if(port == 0 || ((ChatServerIP.Equals(ip) && ChatServerPort == port)))
		{
			Messenger<int>.Broadcast("OnChangeChannel", channelNo);
			return true;
		}
		else
		{
			state = State.CHANGE_CHANNEL;
			ChatServerIP = ip;
			ChatServerPort = port;
			ChatServer.Disconnect();
			return true;
		}
	}

	public bool OnGetOnlineAllies(List<uint> onlineAllyKeys)
	{
		Debug.Log(string.Format("OnGetOnlineAllies onlineCount({0})", onlineAllyKeys.Count));
		Messenger<List<uint>>.Broadcast("OnOnlineAllyKeys", onlineAllyKeys);
		return true;
	}
	
    /// <summary>
    /// Stores the invite in the raid info, with the user key narrowed to int. A dungeonID of 0
    /// hides the invite prompt, and any other value shows it.
    /// </summary>
    public bool OnInviteUser(uint inviteUserKey, string inviteUserNickname, int dungeonID, int battleChannelID)
	{
		Debug.Log(string.Format("OnInviteUser inviteUserKey({0}) inviteUserNickname({1}) dungeonID({2}) battleChannelID({3})",
            inviteUserKey, inviteUserNickname, dungeonID, battleChannelID));

		GameDataManager.Instance.GetRaidInfo().inviteChannelID = battleChannelID;
		GameDataManager.Instance.GetRaidInfo().inviteDungeonID = dungeonID;
		GameDataManager.Instance.GetRaidInfo().inviteNickName = inviteUserNickname;
		GameDataManager.Instance.GetRaidInfo().inviteUserKey = (int)inviteUserKey;

		if (dungeonID == 0) {
			Root.Instance.CommonUIManager.HideInviteUser();
		} else {
			Root.Instance.CommonUIManager.ShowInviteUser();
		}

		return true;
	}
	
    /// <summary>
    /// Notifies listeners and reports to the battle server with code 0, the same code
    /// SendInviteUser sends for dungeonID 0.
    /// </summary>
    public bool OnRejectUser(uint rejectUserKey, string rejectUserNickname, InviteRejectType cause)
	{
		Debug.Log(string.Format("OnReJectUser rejectUserKey({0}) rejectUserNickname({1}) cause({2})",
            rejectUserKey, rejectUserNickname, cause));
		Messenger<string>.Broadcast("OnRejectUser", rejectUserNickname);
		NetworkManager.BattleInterface.SendInviteUser(0, rejectUserNickname);
		return true;
	}

	/// <summary>
	/// On the manager link, code 107 sends the player to the title screen, and any other code
	/// schedules a disconnect in 10 seconds. On the chat link, code 101 resets the channel to 0 and
	/// clears the chat address, so the retry goes back through the manager, then schedules the same
	/// delay. Every other case shows the error in chat and disconnects at once.
	/// </summary>
	public bool OnError(int errorCode, string errorMessage)
	{
		Debug.Log(string.Format("OnError errorCode:{0}, errorMessage:{1}",errorCode , errorMessage));

		if(state == State.MANAGER_CONNECTED) {
			if(errorCode == 107) {
				ErrorHandler.Alert_GoTitle(Localization.Localize("ERROR_SESSION_EXPIRED"));
				return true;
			}

			state = State.DELAY_DISCONNECTED;
			// Cancelling first leaves at most one delayed disconnect pending.
			NetworkManager.Instance.CancelInvoke("OnChatDelayDisconnected");
			NetworkManager.Instance.Invoke("OnChatDelayDisconnected", 10.0f);
			return true;
		}
		else if(state == State.CHAT_CONNECTED) {
			if(errorCode == 101) {
				this.ChannelNo = 0;
				state = State.DELAY_DISCONNECTED;
				NetworkManager.Instance.CancelInvoke("OnChatDelayDisconnected");
				NetworkManager.Instance.Invoke("OnChatDelayDisconnected", 10.0f);
				this.initChatServer();
				return true;
			}
		}

		Messenger<string>.Broadcast("OnAddChattingNotice", string.Format(Localization.Localize("ERROR_CHATSERVER_UNKNOWN"), errorMessage));
		ChatServer.Disconnect();
		
		return true;
	}

	/// <summary>
	/// Target of the 10-second timer scheduled by name on NetworkManager. It acts only while state
	/// is still DELAY_DISCONNECTED, so a disconnect that happened in between is not repeated.
	/// </summary>
	public void OnChatDelayDisconnected()
	{
		if(state == State.DELAY_DISCONNECTED) {
			state = State.DISCONNECTED;
			ChatServer.Disconnect();
		}
	}

	/// <summary>
	/// Normal, Guild and Notice messages are shown as received, and notices drop the sender key and
	/// name. Any other type carries a numeric actor or item id as its text. That id is parsed and
	/// rebuilt into a localized line from a format key filled with grade and name.
	/// </summary>
	public bool OnSendMessage(ChatMessageType type, uint key, string nickName, string message)
	{
		Debug.Log(string.Format("OnSendMessage type{3} key:{0} nickName{1} message:{2}", key, nickName, message, type));
        if (type == ChatMessageType.Normal)
        {
            Messenger<UIChatting.ChatData>.Broadcast("OnAddChattingMessage",
                new UIChatting.ChatData(key, 0, nickName, message, ChatMessageType.Normal, true));
        }
        else if (type == ChatMessageType.Guild)
        {
            Messenger<UIChatting.ChatData>.Broadcast("OnAddChattingMessage",
                new UIChatting.ChatData(key, 0, nickName, message, ChatMessageType.Guild, true));
        }
        else if (type == ChatMessageType.Notice)
        {
            Messenger<UIChatting.ChatData>.Broadcast("OnAddChattingMessage",
                new UIChatting.ChatData(0, 0, string.Empty, message, ChatMessageType.Notice, true));
        }
        else
        {
            string name = string.Empty;
            string grade = string.Empty;
            uint actorId = uint.Parse(message);

            string format = "MSG_CHAT_GACHA_CHARACTER";
            // Types below 5 are character announcements. An unknown actor id drops the message
            // without a broadcast.
            if ((int)type < 5)
            {
                DataActor actor = DataActor.GetByID(actorId);
                if (actor == null)
                    return true;

                if (type == ChatMessageType.GachaCharacter)
                    format = "MSG_CHAT_GACHA_CHARACTER";
                else if (type == ChatMessageType.CombineCharacter)
                    format = "MSG_CHAT_COMBINE_CHARACTER";
                else if (type == ChatMessageType.UpgradeCharacter)
                    format = "MSG_CHAT_UPGRADE_CHARACTER";

                name = actor.GetNAME();
                grade = ((EGrade)(int)actor.GetGRADE()).ToString();
            }
            else if (type == ChatMessageType.GachaItem)
            {
                format = "MSG_CHAT_GACHA_ITEM";
                if (GameHelper.GetBattleRewardTypeByID(actorId) == EBattleRewardType.Equipment)
                {
                    DataEquipment equipment = DataEquipment.GetByID(actorId);
                    name = equipment.GetNAME();
                    grade = GameHelper.GetEquipGradeToString((EEquipItemGrade)(int)equipment.GetGRADE());
                    if (grade[0] == '[')
                        grade = grade.Remove(0, 8) + "[ffff00]";
                }
            }

            string[] splits = nickName.Split('|');
            message = string.Format(Localization.Localize(format), grade, name);
            Messenger<UIChatting.ChatData>.Broadcast("OnAddChattingMessage",
                new UIChatting.ChatData(key, actorId, nickName, message, type, true));
        }
		return true;
	}
	
	/// <summary>
	/// Sends only over a chat-server link. The sender field packs arena title and nickname as
	/// title|name, for example 12|name. A visiting user sends the saved own values instead of the
	/// current user info.
	/// </summary>
	public bool SendMessage(string message, ChatMessageType type = ChatMessageType.Normal)
	{
		if(CanSendToChatServer() == false)
		{
			return false;
		}

		string nickName = Root.Instance.UserInfo.Nickname;
		int arenaTitle = Root.Instance.UserInfo.ArenaTitle;
		if(Root.IsVisitUser) {
			nickName = Root.Instance.UserInfo.SavedMyInfos.nickName;
			arenaTitle = Root.Instance.UserInfo.SavedMyInfos.arenaTitle;
		}

		ChatServer.Sender.SendMessage(Root.Instance.UserInfo.Key, string.Format("{0}|{1}", arenaTitle, nickName), message, type);
		return true;
	}
	
	/// <summary>
	/// A keep-alive can go over either link, manager or chat, but only for a logged-in user. Update
	/// calls this every 10 seconds whatever it returns.
	/// </summary>
	public bool SendKeepAlive()
	{
		if(state != State.CHAT_CONNECTED && state != State.MANAGER_CONNECTED)
		{
			return false;
		}
		
		if(Root.Instance.isLoginUser == false)
		{
			return false;
		}
		
		ChatServer.Sender.KeepAlive(Root.Instance.UserInfo.Key);
		return true;
	}
	
	/// <summary>
	/// Unlike most senders, this and SendGetNextArenaRankUpdateDateTime skip the
	/// CanSendToChatServer check and always return true.
	/// </summary>
	public bool SendEnterChannel(int channelNo)
	{
		ChatServer.Sender.EnterChannel(Root.Instance.UserInfo.Key, channelNo);
		return true;
	}
	
	/// <summary>
	/// Returns true without sending when ChannelNo already equals the target. Otherwise the
	/// server's answer arrives in OnChangeChannel.
	/// </summary>
	public bool SendChangeChannel(int channelNo)
	{
		if(CanSendToChatServer() == false)
		{
			return false;
		}
		
		if(this.ChannelNo == channelNo)
		{
			return true;
		}

		ChatServer.Sender.ChangeChannel(Root.Instance.UserInfo.Key, channelNo);
		return true;
	}
	
	public bool SendGetNextArenaRankUpdateDateTime()
	{
        ChatServer.Sender.GetNextArenaRankUpdateDateTime(Root.Instance.UserInfo.Key);
		return true;
	}

	public bool SendGetOnlineAllies(List<uint> allyKeys)
	{
		if(CanSendToChatServer() == false)
		{
			return false;
		}

		ChatServer.Sender.GetOnlineAllies(Root.Instance.UserInfo.Key, allyKeys);
		return true;
	}

    /// <summary>
    /// Before sending the invite to the chat server, it reports to the battle server with code 0
    /// for dungeonID 0 and 1 otherwise.
    /// </summary>
    public bool SendInviteUser(uint inviteUserKey, string inviteUserNickname, int dungeonID, int battleChannelID)
    {
        if (CanSendToChatServer() == false)
        {
            return false;
        }
        if (dungeonID == 0)
        {
            NetworkManager.BattleInterface.SendInviteUser(0, inviteUserNickname);
        }
        else
        {
            NetworkManager.BattleInterface.SendInviteUser(1, inviteUserNickname);
        }

        ChatServer.Sender.InviteUser(inviteUserKey, inviteUserNickname, dungeonID, battleChannelID);
        return true;
    }

    public bool SendRejectUser(uint targetUserKey, InviteRejectType cause)
    {
        if (CanSendToChatServer() == false)
        {
            return false;
        }

        ChatServer.Sender.RejectUser(targetUserKey, cause);
        return true;
    }
}

/// <summary>
/// A receive buffer made of two equal chunks. Bytes are appended at Usage in the active chunk.
/// Consumed bytes are dropped by copying the remainder to the start of the other chunk and
/// switching to it, so unparsed data begins at index 0 of Storage.
/// </summary>
public class BufferBlock
{
	private class Chunk
	{
		public Chunk(int size)
		{
			this.Buffer = new byte[size];
		}
		public byte[] Buffer { get; set; }
	}
	
	private Chunk[] chunks;
	private int chunkIdx;

	public BufferBlock(int size)
	{
		chunks = new Chunk[]{ new Chunk(size), new Chunk(size) };

		chunkIdx = 0;
		Usage = 0;
	}

	public byte[] Storage { get { return chunks[chunkIdx].Buffer; } }
	public int Usage { get; set; }
	
	public void Reset()
	{
		Usage = 0;
	}

	/// <summary>
	/// Throws when the bytes would not fit in the active chunk. ChatServer makes chunks of 4 * 4096
	/// = 16384 bytes, so unparsed data plus one receive must stay within that.
	/// </summary>
	public bool PushBackUsage(byte[] bytes, int size)
	{
		byte[] buf = chunks[chunkIdx].Buffer;

		if(Usage + size > buf.Length)
		{
			throw new System.Exception("PushBackUsage error.");
		}

		System.Buffer.BlockCopy(bytes, 0, buf, Usage, size);
		Usage += size;

		return true;
	}

	/// <summary>
	/// Example: with Usage 100 and size 60, bytes 60..99 are copied to 0..39 of the other chunk,
	/// which becomes active, and Usage becomes 40. When size equals Usage, nothing is copied and
	/// Usage becomes 0.
	/// </summary>
	public void PopFrontUsage(int size)
	{
		if(Usage > size)
		{
			int prevIdx = chunkIdx;
			int curIdx = (prevIdx + 1) % chunks.Length;

			System.Buffer.BlockCopy(chunks[prevIdx].Buffer, size, chunks[curIdx].Buffer, 0, Usage - size);

			chunkIdx = curIdx;
		}

		Usage -= size;
	}
}

/// <summary>
/// Returns one table byte per GetCode call at a cursor that wraps modulo the table length, and
/// Reset rewinds to the start cursor. With 48 entries, a start cursor of 50 begins at index 2.
/// </summary>
public class StreamingCryptTable
{
	private uint cursor;
	private uint initCursor;
	// Placeholder: the 48-byte streaming key table goes here.
	private byte[] codes = new byte[48];

	public StreamingCryptTable(uint nCursor)
	{
		initCursor = nCursor;
		SetCursor(nCursor);
	}
	
	public void Reset()
	{
		SetCursor(this.initCursor);
	}

	public void SetCursor(uint nCursor)
	{
		cursor = nCursor % (uint)codes.Length;
	}

	public byte GetCode()
	{
		byte result = codes[cursor];

		// The pre-increment stores cursor+1 and SetCursor wraps it, so 47 becomes 48 and then 0.
		SetCursor(++cursor);

		return result;
	}
}
