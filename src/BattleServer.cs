/*
 * Connects one socket client to the battle servers and turns received packets into the
 * BattleReceiver events. Sender's Send delegate only queues the bytes under a lock and returns
 * true. Update later drains that queue into SendPending and runs Socket.Update, so nothing goes
 * out until Update is called. Socket completions arrive in OnComplete, which starts reading after
 * a connect, parses after each receive and raises OnDisconnect on any error.
 */
using Protocol;
using System.Net.Sockets;
using System.Collections;

/// <summary>
/// Battle socket transport, built like ChatServer: one object talks first to the battle manager
/// and then to the battle server it names.
/// </summary>
public class BattleServer : Protocol.BattleReceiver<UIRaid.RaidPartyInfo>
{
	public delegate void ConnectionEventHandler();
	public ConnectionEventHandler OnConnect = delegate { };
	public ConnectionEventHandler OnDisconnect = delegate { };

	/// <summary>
	/// One lock guards SendQueue between Sender.Send and Update, the other guards only the sequence
	/// counter, so numbering a packet never waits on a queue drain.
	/// </summary>
	private object		sendQueueLock = new object();
	private object		packetSeqLock = new object();
	private byte[]		recvBuffer = new byte[4096];

	public BattleServer()
	{
		// 4 × 4096 = 16384 bytes, room for several reads of bytes not yet parsed.
		this.BufferBlock = new BufferBlock(recvBuffer.Length * 4);

		Socket = new SynchronizedSocketClient();
		Socket.OnSynchronizedComplete += OnComplete;

		Sender = new BattleSender();
		Sender.Send += delegate(byte[] bytes)
		{
			lock(sendQueueLock)
			{
				SendQueue.Enqueue(bytes);
			}
			return true;
		};
		Sender.GetPacketSequence += delegate
		{
			lock(packetSeqLock)
			{
				// Post-increment: the first packet gets 0, the next 1.
				return PacketSeq++;
			}
		};

		SendQueue = new Queue();
	}

	public SynchronizedSocketClient Socket { get; private set; }
	public BattleSender Sender { get; private set; }

	private BufferBlock BufferBlock { get; set; }
	private Queue SendQueue { get; set; }
	private uint PacketSeq { get; set; }

	public bool Connect(string hostNameOrAddress, int port)
	{
		return Socket.Connect(hostNameOrAddress, port);
	}

	/// <summary>
	/// Always returns true; OnDisconnect fires only when Shutdown reports success.
	/// </summary>
	public bool Disconnect()
	{
		if(Socket.Shutdown())
		{
			OnDisconnect();
		}
		return true;
	}

	public bool Update()
	{
		lock(sendQueueLock)
		{
			while(0 < SendQueue.Count)
			{
				Socket.SendPending(SendQueue.Dequeue() as byte[]);
			}
		}

		Socket.Update();
		return true;
	}

	private void OnComplete(SocketAsyncEventArgs e)
	{
		// A failed connect or receive raises OnDisconnect and posts no new read.
		if(e.SocketError != SocketError.Success)
		{
			Socket.OnSocketError(e.SocketError);
			OnDisconnect();
		}
		else if(e.LastOperation == SocketAsyncOperation.Connect)
		{
			// Reset first so unparsed bytes from an earlier connection are not read as part of
			// this one.
			this.BufferBlock.Reset();
			OnConnect();
			Socket.RecvPending(recvBuffer);
		}
		else if(e.LastOperation == SocketAsyncOperation.Receive)
		{
			// Parse gets all stored bytes, and the count it returns is removed from the front, so
			// a packet cut by the read boundary waits for the next receive.
			this.BufferBlock.PushBackUsage(e.Buffer, e.BytesTransferred);
			this.BufferBlock.PopFrontUsage(this.Parse(this.BufferBlock.Storage, this.BufferBlock.Usage));
			Socket.RecvPending(recvBuffer);
		}
	}

	/// <summary> A member: user key, nickname, game DB server, online flag, then five deck slots of key, ID, level, enchant and ultimate (ID 0 is an empty slot). </summary>
	protected override UIRaid.RaidPartyInfo ReadPartyInfo(PacketReadStream stream)
	{
		int userKey, gameDBServerID;
		string nickName;
		bool online;
		stream.Read(out userKey);
		stream.Read(out nickName);
		stream.Read(out gameDBServerID);
		stream.Read(out online);

		UIRaid.RaidPartyInfo info = new UIRaid.RaidPartyInfo();
		info.userKey = userKey;
		info.nickName = nickName;
		info.gameDBServerID = gameDBServerID;
		info.online = online;

		// All five values are read even for a slot with id 0, keeping the stream aligned; such a
		// slot is left as charInfos already held it.
		for(int i = 0; i < info.charInfos.Length; i++)
		{
			uint key, id;
			int level, lvEnchant, ultimate;
			stream.Read(out key);
			stream.Read(out id);
			stream.Read(out level);
			stream.Read(out lvEnchant);
			stream.Read(out ultimate);

			if(id != 0)
			{
				info.charInfos[i] = new CharInfo(key, id);
				info.charInfos[i].Level = level;
				info.charInfos[i].LvEnchant = lvEnchant;
				info.charInfos[i].ultimate = ultimate;
			}
		}
		return info;
	}
}
