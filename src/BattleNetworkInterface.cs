/*
 * Manages one BattleServer connection, first to a battle manager server and then to a battle
 * server, through a private State value. Start must run first: it takes the BattleServer from
 * NetworkManager and subscribes every handler below. Connect picks the target by whether
 * BattleServerIP is empty, and OnStartBattle fills that address, so the next Connect after a start
 * goes to the battle server. Update pumps the server, sends a keep-alive every ten seconds and
 * checks the link. Incoming events are re-broadcast through Messenger, and each Send method
 * returns false unless a connection state allows it.
 */
using Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleNetworkInterface : BaseNetworkInterface {
	private const float KEEPALIVE_TIME = 30f;

	/// <summary>
	/// 서버 매니져 연결 상태를 순차적으로 업데이트하기 위한 시간
	/// </summary>
	private float lastUpdateConnectionTime;

	/// <summary>
	/// Starts as NONE, the enum's default, and is moved only by the connect, disconnect and
	/// socket-error callbacks in this class.
	/// </summary>
	private State state;
	public BattleServer BattleServer { get; private set; }

	/// <summary>
	/// 전투 서버 IP
	/// </summary>
	public string BattleServerIP { get; set; }
	/// <summary>
	/// 전투 서버 Port
	/// </summary>
	public int BattleServerPort { get; set; }

	/// <summary>
	/// 매니져 서버 IP
	/// </summary>
	public string BattleManagerIP { get; set; }
	/// <summary>
	/// 매니져 서버 Port
	/// </summary>
	public int BattleManagerPort { get; set; }

	/// <summary>
	/// 즉시 응답에서 온 채널 아이디 값.
	/// </summary>
	public uint ChannelID { get; set; }

	/// <summary>
	/// 간헐적으로 혹은 랙에 의해 keep alive 패킷을 보내는데, 그 간격을 서버에서 감시하여 15초가 넘어가면 방이 파괴됨.
	/// 그것을 방지하기 위해 10초~15초마다 보내도록 하자.
	/// </summary>
	private float updateSendKeepAlivePeriod = 10f;
	/// <summary>
	/// Starts at zero, so the first keep-alive attempt comes once realtimeSinceStartup passes 10
	/// seconds.
	/// </summary>
	private float lastUpdateSendKeepAliveTime;

	/// <summary>
	/// keep alive를 비롯해 어떤 것이든 받으면 업데이트한다.
	/// </summary>
	private float recvKeepAliveTime;

	/// <summary>
	/// 보내는것이 잘되었나 체크.
	/// </summary>
	private bool confirm;


	// 업데이트 주기
	private float updateConnectionPeriod = 0.5f;

	public BattleNetworkInterface() : base() {
	}

	public bool IsConnectedToBattleServer() {
		return state == State.BATTLE_CONNECTED;
	}

	/// <summary>
	/// 초기화
	/// </summary>
	public void Start() {
		// Every later call dereferences BattleServer, so Start must run before Update, Connect or
		// any Send method.
		BattleServer = NetworkManager.Instance.BattleServer;

		// 파싱 예외
		BattleServer.OnParseException += OnParseException;
		BattleServer.OnDisconnect += OnDisconnect;

		// 소켓 에러
		BattleServer.Socket.OnSocketError += OnSocketError;

		BattleServer.OnEnterChannel += OnEnterChannel;
		BattleServer.OnJoinUser += OnJoinUser;
		BattleServer.OnOutUser += OnOutUser;
		BattleServer.OnInviteUser += OnInviteUser;
		BattleServer.OnStartBattle += OnStartBattle;
		BattleServer.OnStopBattle += OnStopBattle;
		BattleServer.OnPlayBattle += OnPlayBattle;
		BattleServer.OnPlayBattleP2PPacket += OnPlayBattleP2PPacket;
		BattleServer.OnExitBattle += OnExitBattle;
		BattleServer.OnSelectReward += OnSelectReward;
		BattleServer.OnFinishBattle += OnFinishBattle;
		BattleServer.OnReJoinBattle += OnReJoinBattle;
		BattleServer.OnSendMessage += OnSendMessage;
		BattleServer.OnKeepAlive += OnKeepAlive;
		BattleServer.OnError += OnError;

		// init runs before the manager address is cleared, so after Start both addresses are empty
		// and Connect does nothing until a caller sets BattleManagerIP.
		init();

		// 매니져 초기화
		BattleManagerIP = string.Empty;
		BattleManagerPort = 0;
	}

	/// <summary>
	/// 초기화 한것은 아래의 것들만 넣어야한다.
	/// 나머지 정보(무엇을 하다가 끊겼는지)는 listener를 돌면서 검사해야한다.
	/// </summary>
	private void init() {
		BattleServerIP = string.Empty;
		BattleServerPort = 0;

		// Clearing confirm here stops keep-alives after any disconnect until OnConnectBattleServer
		// or OnEnterChannel sets it again.
		confirm = false;
	}

	public override void Update() {
		base.Update ();

		if(BattleServer != null)
		{
			// Pumping the server first lets callbacks fired during this frame change state before
			// the keep-alive and connection checks read it.
			BattleServer.Update ();
		}



		// keep alive
		if(lastUpdateSendKeepAliveTime + updateSendKeepAlivePeriod < Time.realtimeSinceStartup)
		{
			// The timer is reset even when SendKeepAlive declines to send, so a skipped attempt
			// waits a full period; with a reset at 10.5 seconds the next attempt comes after 20.5.
			lastUpdateSendKeepAliveTime = Time.realtimeSinceStartup;
			SendKeepAlive();
		}

		UpdateConnection ();
	}


	private void UpdateConnection()
	{
		if(!AvailableInternet())
		{
			Debug.Log("AvailableInternet() is false");

			// Only connected states are torn down, so losing the network during TRY_CONNECT leaves
			// the state unchanged.
			if(state == State.BATTLE_CONNECTED || state == State.MANAGER_CONNECTED)
				OnDisconnect();

			return;
		}


		if( state == State.BATTLE_CONNECTED ||
			state == State.MANAGER_CONNECTED)
		{
			// Covers a socket that closed without raising OnDisconnect or a socket error.
			if(!BattleServer.Socket.IsConnected())
				OnDisconnect();
		}
	}

	public void Connect()
	{
		// An empty battle address means no battle has started yet, so the manager is used;
		// OnStartBattle supplies the battle address later.
		if (BattleServerIP == string.Empty)
			ConnectToManager();
		else
			ConnectToBattleServer();
	}

	public void ConnectToManager()
	{
		if (NetworkManager.Instance.ServerProperty.HaveSessionKey == false)
			return;
		
		if (BattleManagerIP == string.Empty)
			return;

		// 연결
		
		Debug.Log("ConnectToManager() : " + BattleManagerIP + " , " + BattleManagerPort);
		// OnConnect is replaced, not added to, so only the handler for the current target runs
		// when the connection succeeds.
		BattleServer.OnConnect = this.OnConnectBattleServerManager;
		state = State.TRY_CONNECT;
		BattleServer.Connect(BattleManagerIP, BattleManagerPort);
	}

	public void ConnectToBattleServer()
	{
		if (NetworkManager.Instance.ServerProperty.HaveSessionKey == false)
			return;

		if (BattleServerIP == string.Empty)
			return;

		// 연결
		Debug.Log("ConnectToBattleServer() : " + BattleServerIP + " , " + BattleServerPort);
		// Same pattern as ConnectToManager, but the success callback moves the state to
		// BATTLE_CONNECTED and turns confirm on.
		BattleServer.OnConnect = this.OnConnectBattleServer;
		state = State.TRY_CONNECT;
		BattleServer.Connect(BattleServerIP, BattleServerPort);
	}

	public void DisconnectFromManager()
	{
		// Does nothing unless the manager connection is the current one, so it cannot close a
		// battle-server link.
		if (state != State.MANAGER_CONNECTED)
			return;

		// 접속 종료

		BattleServer.Disconnect();
	}

	public void DisconnectFromBattleServer()
	{
		if (state != State.BATTLE_CONNECTED)
			return;

		// 접속 종료

		BattleServer.Disconnect();
	}

	/// <summary>
	/// 연결되었나.
	/// </summary>
	public bool AvailableInternet() {
		// Unity reports only whether a network path exists, not whether the server can be reached.
		if (Application.internetReachability!= NetworkReachability.NotReachable) {
			return true;
		}
		return false;
	}

	public bool CanSendToBattleServer()
	{
		// Only a battle-server connection counts here, while most Send methods below also accept
		// the manager connection.
		if (state != State.BATTLE_CONNECTED || !AvailableInternet())
			return false;

		return true;
	}

	private void OnParseException(System.Exception exception)
	{
		Debug.LogError("OnParseException : " + exception.Message);
		Debug.LogError("OnParseException : " + exception.StackTrace);
		// The channel is treated as destroyed: raid info is reset and a localized error is
		// broadcast with code -1.
		BattleServer.Disconnect();

		GameDataManager.Instance.GetRaidInfo().Init();
		Root.Instance.CommonUIManager.HideServerLoading();
		Messenger<int, string>.Broadcast("OnError", -1, Localization.Localize("ERROR_BATTLESERVER_CHANNEL_DESTROY"), MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// 서버 연결 성공 후
	/// </summary>
	private void OnConnectBattleServerManager()
	{
		Debug.Log(" OnConnectBattleServerManager");
		recvKeepAliveTime = Time.realtimeSinceStartup;

		// Moving into a connected state arms UpdateConnection's socket check and the keep-alive
		// sending.
		state = State.MANAGER_CONNECTED;

		Messenger.Broadcast("OnConnectBattleServerManager");
	}

	private void OnConnectBattleServer()
	{
		Debug.Log(" OnConnectBattleServer");
		recvKeepAliveTime = Time.realtimeSinceStartup;

		state = State.BATTLE_CONNECTED;

		Messenger.Broadcast("OnConnectBattleServer");

		// confirm is set after the broadcast, so listeners reacting to OnConnectBattleServer see
		// it still false.
		confirm = true;
	}

	private void OnDisconnect()
	{
		Debug.Log("Battle OnDisconnect : " + state);

		// Guards against running twice, since UpdateConnection and the server can both report the
		// same loss.
		if (state == State.DISCONNECTED)
			return;

		init();

		state = State.DISCONNECTED;
		recvKeepAliveTime = 0f;

		// 레이드 중일 때만 알린다.
		if(UIWindowManager.Instance.IsShow("Raid") ||
		   GameObject.Find("[Scene] PlayRaid"))
		{
			// Sent only while the Raid window is shown or the PlayRaid scene object exists;
			// GameObject.Find returning null counts as false.
			Messenger.Broadcast("OnDisconnect", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	private void OnSocketError(System.Net.Sockets.SocketError error)
	{
		Debug.LogError(string.Format("socket error: {0}", error.ToString()));

		// Unlike OnDisconnect this has no DISCONNECTED guard, so it resets and may broadcast again
		// even when already disconnected.
		init();

		state = State.DISCONNECTED;
		recvKeepAliveTime = 0f;
		if(UIWindowManager.Instance.IsShow("Raid") ||
		   GameObject.Find("[Scene] PlayRaid"))
		{
			Messenger.Broadcast("OnDisconnect", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	public bool OnEnterChannel(int channelID, int dungeonID, EBattleServerType battleType, List<UIRaid.RaidPartyInfo> listRaidPartyInfo)
	{
		Debug.Log(string.Format("OnEnterChannel channelID({0}) dungeonID({1}) battleType({2}) partyCount({3})", channelID, dungeonID, battleType, listRaidPartyInfo.Count));
		listRaidPartyInfo.ForEach (delegate(UIRaid.RaidPartyInfo info) {
			Debug.Log(string.Format("OnEnterChannel userKey({0}) nickName({1}) gameDBServerID({2})", info.userKey, info.nickName, info.gameDBServerID));			
		});

		// Stored before the broadcast so listeners can read the dungeon for the entered channel.
		UIRaid.DungeonID = dungeonID;

		// 나 말고 다른 유저들이 들어온 채널.
		Messenger<List<UIRaid.RaidPartyInfo>, int>.Broadcast("OnEnterChannel", listRaidPartyInfo, channelID);

		// Entering a channel turns confirm on, which lets keep-alives go out while connected only
		// to the manager.
		confirm = true;
		return true;
	}

	public bool OnJoinUser(UIRaid.RaidPartyInfo raidInfo)
	{
		Debug.Log(string.Format("JoinUser userKey({0}) nickName({1}) GameDBServerID({2}) ", raidInfo.userKey, raidInfo.nickName, raidInfo.gameDBServerID));

		Messenger<UIRaid.RaidPartyInfo>.Broadcast("OnJoinUser", raidInfo, MessengerMode.DONT_REQUIRE_LISTENER);

		return true;
	}

	public bool OnOutUser(int outUserKey, EChannelOutType outType)
	{
		// Hides the loading indicator that SendOutUser shows while the kick request is pending.
		Root.Instance.CommonUIManager.HideServerLoading();

		Debug.Log(string.Format("OnOutUser userKey({0}) outType({1})", outUserKey, outType));

		Messenger<int, EChannelOutType>.Broadcast("OnOutUser", outUserKey, outType, MessengerMode.DONT_REQUIRE_LISTENER);

		var info = GameDataManager.Instance.GetRaidInfo().GetRaidPartyInfo(outUserKey);
		// The user is marked offline only if present in the party list; unknown keys are ignored.
		if(info != null) info.online = false;

		return true;	
	}

	public bool OnStartBattle(int channelID, string battleServerIP, int battleServerPort, List<UIRaid.RaidPartyInfo> listRaidPartyInfo)
	{

		Debug.Log(string.Format("OnStartBattle channelID({0}) ip({1}) port({2}) ", channelID, battleServerIP, battleServerPort));

		// Moving to a different channel drops master status; for example, going from channel 5 to
		// channel 7 sets isMaster to false.
		if(UIRaid.ChannelID != channelID) UIRaid.isMaster = false;
		UIRaid.ChannelID = channelID;

		// A port of zero means no battle server address came with the start, so the manager
		// connection stays open and only the broadcast follows.
		if(battleServerPort != 0)
		{
			DisconnectFromManager();
			// Assigned after the disconnect request: OnDisconnect calls init, which empties these
			// fields, so assigning first would lose them if that handler ran during the call.
			BattleServerIP = battleServerIP;
			BattleServerPort = battleServerPort;

			GameDataManager.Instance.GetRaidInfo().channelID = channelID;
		}

		Messenger.Broadcast("OnStartBattle");

		return true;
	}

	public bool OnStopBattle()
	{
		Debug.Log(string.Format("OnStopBattle  "));

		Messenger.Broadcast("OnStopBattle");

		return true;
	}

	public bool OnPlayBattle()
	{
		Debug.Log(string.Format("OnPlayBattle  "));

		GameDataManager.Instance.GetRaidInfo().isPlay = true;
		Messenger.Broadcast("OnPlayBattle");

		return true;
	}

	public bool OnInviteUser(int isInvite, string inviteNickName)
	{
		Debug.Log (string.Format ("OnInviteUser isInvite({0}) inviteUserNickname({1})", isInvite, inviteNickName)); 
		// A value of 1 means the invite was accepted and is broadcast with a fixed 0 as the first
		// argument; any other value is reported as a rejection.
		if(isInvite == 1)
		{
			Messenger<uint, string>.Broadcast("OnInviteUser",0, inviteNickName);
		}
		else
		{
			Messenger<string>.Broadcast("OnRejectUser", inviteNickName);
		}
		return true;
	}

	public bool OnPlayBattleP2PPacket(PacketReadStream stream)
	{
		int userKey = 0;
		int type = 0;

		// Every packet starts with the sender's user key and packet type, and must be read in that
		// order before the type-specific fields.
		stream.Read(out userKey);
		stream.Read(out type);

		Debug.Log( string.Format("OnPlayBattleP2PPacket userKey({0}) BattleP2PPacketType({1})", userKey, (BattleP2PPacketType)type) );

		// The sender is looked up in the raid party; the result may be null and is passed to
		// listeners as is.
		var info = GameDataManager.Instance.GetRaidInfo().GetRaidPartyInfo(userKey);

		if((BattleP2PPacketType)type == BattleP2PPacketType.EGE_RAID_STATUS)
		{
			List<int> hpList;
			int bossSequence;
			int bossHP;

			// Field order must match what the sender wrote: the HP list, then the boss sequence,
			// then the boss HP.
			stream.Read(out hpList);
			stream.Read(out bossSequence);
			stream.Read(out bossHP);
			
			Messenger<UIRaid.RaidPartyInfo, List<int>, int, int>.Broadcast("OnRecvPacketRaidStatus", info, hpList, bossSequence, bossHP, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		else if((BattleP2PPacketType)type == BattleP2PPacketType.EGE_USE_SKILL)
		{
			int charKey;
			int charHP;
			uint skillID;

			stream.Read(out charKey);
			stream.Read(out charHP);
			stream.Read(out skillID);

			Messenger<UIRaid.RaidPartyInfo, int, int, uint>.Broadcast("OnRecvPacketRaidUseSkill", info, charKey, charHP, skillID, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		else if((BattleP2PPacketType)type == BattleP2PPacketType.EGE_RAID_MONSTER_KILL)
		{
			// Types other than the three handled ones consume only the header and produce no
			// broadcast.
			Messenger<UIRaid.RaidPartyInfo>.Broadcast("OnRecvPacketKilledRaidMonster", info, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		return true;
	}

	public bool OnExitBattle(uint exitUserKey)
	{
		Debug.Log(string.Format("OnExitBattle  "));

		return true;
	}

	public bool OnSelectReward(uint userKey, int slotNo)
	{
		Debug.Log(string.Format("OnSelectReward  {0} {1}", userKey, slotNo));

		Messenger<uint, int>.Broadcast("OnSelectReward", userKey, slotNo);

		return true;
	}

	public bool OnFinishBattle(EBattleResultType battleResultType)
	{
		Debug.Log(string.Format("OnFinishBattle  battleResultType({0})", battleResultType));

		Messenger<EBattleResultType>.Broadcast("OnFinishBattle", battleResultType);

		return true;
	}

	public bool OnReJoinBattle(uint userKey)
	{
		Debug.Log(string.Format("OnReJoinBattle  "));

		return true;
	}


	public bool OnKeepAlive()
	{
		// Any keep-alive from the server refreshes the receive time and is answered at once, on
		// top of the periodic send in Update.
		recvKeepAliveTime = Time.realtimeSinceStartup;

		Debug.Log(string.Format("OnKeepAlive"));

		SendKeepAlive();
		return true;
	}

	public bool OnSendMessage(ChatMessageType type, uint key, string nickName, string message)
	{
		Debug.Log(string.Format("OnSendMessage type{3} key:{0} nickName{1} message:{2}", key, nickName, message, type));

		// Only raid chat is passed on to the chat window; other message types are logged and
		// dropped.
		if(type == ChatMessageType.Raid)
		{

			Messenger<UIChatting.ChatData>.Broadcast( "OnAddChattingMessage" , new UIChatting.ChatData(key, 0 , nickName , message , type , true) );
		}
        
		return true;
	}

	public bool OnError(int errorCode , string errorMessage)
	{
		Debug.Log(string.Format("OnError errorCode:{0}, errorMessage:{1}", errorCode, errorMessage));

		Messenger<int , string>.Broadcast( "OnError", errorCode , errorMessage , MessengerMode.DONT_REQUIRE_LISTENER);

		return true;
	}

	public void OnBattleDelayDisconnected()
	{
		if(state == State.DELAY_DISCONNECTED)
		{
			// The state is set to DISCONNECTED before Disconnect, so an OnDisconnect fired by it
			// returns early and skips init and the broadcast.
			state = State.DISCONNECTED;
			BattleServer.Disconnect();
		}
	}



	/// <summary>
	/// keep alive
	/// </summary>
	/// <returns><c>true</c>, if send keep alive was kept, <c>false</c> otherwise.</returns>
	public bool SendKeepAlive()
	{
		if (state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		// Stays false until a battle-server connection succeeds or a channel is entered.
		if(!confirm)
			return false;

		// 보낸다.
		if(BattleServer.Sender != null)
		{
			BattleServer.Sender.KeepAlive(Root.Instance.UserInfo.Key);
		}


		return true;
	}
	public bool SendOutUser(uint targetUserKey)
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;
		// The loading indicator stays visible until OnOutUser hides it.
		Root.Instance.CommonUIManager.ShowServerLoding();
		BattleServer.Sender.OutUser( Root.Instance.UserInfo.Key , targetUserKey );
		return true;
	}
	public bool SendEnterChannel(int channelID, EBattleServerType battleType, int dungeonID)
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		// 덱에 있는 캐릭터들 키

		uint[] charKeys = new uint[5];
		// Always sends five keys, one per deck slot; an empty slot is sent as 0, so a deck with
		// chars only in slots 0 and 1 yields keys like {a, b, 0, 0, 0}.
		for (int i = 0; i < 5; i++) {
			CharInfo charinfo = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfo(i);
			if(charinfo == null) {
				charKeys[i] = 0;
				continue;
			}
			charKeys[i] = charinfo.Key;
		}
		BattleServer.Sender.EnterChannel(NetworkManager.Instance.ServerProperty.AccountKey, Root.Instance.UserInfo.Key, NetworkManager.Instance.ServerProperty.SessionKey, (byte)battleType, dungeonID, 0x00, Root.Instance.UserInfo.Nickname , Root.Instance.UserInfo.GameDBServerID , charKeys, channelID);
		return true;
	}
	public bool SendEnterChannel(int channelID)
	{
		// This overload sends the channel ID alone and skips the state check done by the overload
		// above.
		BattleServer.Sender.EnterChannel(channelID);
		return true;
	}

	/// <summary>
	/// 채널에 있는 유저들이 게임을 시작한다.
	/// </summary>
	public bool SendStartBattle()
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		BattleServer.Sender.StartBattle();
		return true;
	}

	/// <summary>
	/// 초대 등록 혹은 취소
	/// </summary>
	public bool SendInviteUser(int isInvite, string nickName)
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		BattleServer.Sender.SendInviteUser(isInvite, nickName);
		return true;
	}

	/// <summary>
	/// 게임 시작 신호
	/// </summary>
	public bool SendPlayBattle()
	{
		if (state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		BattleServer.Sender.PlayBattle();

		return true;
	}

	/// <summary>
	/// 보상 선택 결과
	/// </summary>
	/// <param name="slotNo"></param>
	public bool SendSelectReward(int slotNo)
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		BattleServer.Sender.SelectReward(slotNo);

		return true;
	}

	/// <summary>
	/// 서로의 상태를 공유하기 위함
	/// </summary>
	public bool SendPlayBattleP2PPacket_Status(List<int> listStatus, int bossSequence, int bossHP)
	{
		if (state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED)
			return false;

		// Solo play has no peers, so the status packet is not sent and false is returned, as with
		// the other P2P sends below.
		if (GameDataManager.Instance.GetRaidInfo().IsSoloPlay())
			return false;

		BattleServer.Sender.PlayBattleP2PPacket_Status(listStatus, bossSequence, bossHP);
		return true;
	}

	/// <summary>
	/// 레이드 몬스터가 죽었다.
	/// </summary>
	public bool SendPlayBattleP2PPacket_KilledRaidMonster()
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		if(GameDataManager.Instance.GetRaidInfo().IsSoloPlay())
			return false;

		BattleServer.Sender.PlayBattleP2PPacket_KilledRaidMonster();

		return true;
	}

	public bool SendPlayBattleP2PPacket_UseSkill(int charKey, int bossHP, uint skillID)
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		if(GameDataManager.Instance.GetRaidInfo().IsSoloPlay())
			return false;

		BattleServer.Sender.PlayBattleP2PPacket_UseSkill(charKey, bossHP, skillID);

		return true;
	}

	/// <summary>
	/// 배틀을 종료
	/// </summary>
	public bool SendExitBattle()
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		BattleServer.Sender.ExitBattle();

		return true;
	}

	/// <summary>
	/// 최종 배틀성공 여부를 보냄. 이것은 방장만 보낼 수 있음.
	/// </summary>
	public bool SendFinishBattle(EBattleResultType battleResult)
	{
		// Passes the result to the server; OnFinishBattle then broadcasts the result the server
		// sends back.
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		BattleServer.Sender.FinishBattle(battleResult);

		return true;
	}

	public bool SendStopBattle()
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		BattleServer.Sender.StopBattle();

		return true;
	}

	public bool SendMessage(string message)
	{
		if(state != State.BATTLE_CONNECTED && state != State.MANAGER_CONNECTED )
			return false;

		string nickname = Root.Instance.UserInfo.Nickname;
		// The sender field combines title and nickname as "title|nickname", for example 3 and
		// "Hero" give "3|Hero".
		int title = Root.Instance.UserInfo.ArenaTitle;
		
		if(Root.IsVisitUser)
		{
			// A visiting user sends the saved nickname, while the title still comes from the
			// current user info.
			nickname = Root.Instance.UserInfo.SavedMyInfos.nickName;
			title = Root.Instance.UserInfo.ArenaTitle; // 방문시에는 티어정보가 없음
		}

		BattleServer.Sender.SendMessage(Root.Instance.UserInfo.Key, string.Format("{0}|{1}",title,nickname), message);
		return true;
	}

	/// <summary>
	/// 상태
	/// </summary>
	private enum State
	{
		/// <summary>
		/// The state field starts here, since it is never initialized explicitly.
		/// </summary>
		NONE,

		/// <summary>
		/// 연결 시도
		/// </summary>
		TRY_CONNECT,
		/// <summary>
		/// 매니져 서버 연결
		/// </summary>
		MANAGER_CONNECTED,
		/// <summary>
		/// 전투 서버 연결
		/// </summary>
		BATTLE_CONNECTED,
		/// <summary>
		/// 채널 변경
		/// </summary>
		CHANGE_CHANNEL,
		/// <summary>
		/// 연결 안됨
		/// </summary>
		DISCONNECTED,
		/// <summary>
		/// 잠시후 연결 끊어짐. 에러 메시지를 보여줄 수도 있으므로 바로 끊지 않는다.
		/// </summary>
		DELAY_DISCONNECTED,
	}
}
