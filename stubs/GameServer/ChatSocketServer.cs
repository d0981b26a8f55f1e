// Stand-in for the game's chat sockets: the chat manager and the chat server on one port, in the packet form of src/Protocol.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Protocol;

namespace GameServer
{
	/// <summary>
	/// Authorize answers with this same address as the chat server; channels hold the users who
	/// entered them, messages go to everyone in the sender's channel, invitations and refusals to
	/// the named user.
	/// </summary>
	public class ChatSocketServer
	{
		const int MaxChannelCount = 1000;

		/// <summary>Checks an Authorize's account and session keys; null accepts any.</summary>
		public static Func<uint, string, bool> CheckSession;
		/// <summary>A user's nickname for invitations; null uses the name of the user's last message.</summary>
		public static Func<uint, string> FindNickname;
		/// <summary>The events (a JSON array) that every keep-alive answer carries; null sends none.</summary>
		public static Func<string> Events;
		/// <summary>The wheel of destiny counts that every keep-alive answer carries: the heroes summoned on the server, and by each user.</summary>
		public static int WheelOfDestinyTotalCount;
		public static readonly ConcurrentDictionary<uint, int> WheelOfDestinyCurrentCount = new ConcurrentDictionary<uint, int>();
		static readonly List<ChatSocketServer> servers = new List<ChatSocketServer>();

		readonly IPAddress address;
		readonly List<SocketConnection> connections = new List<SocketConnection>();
		readonly TcpListener listener;

		public int Port { get; }

		/// <summary>Starts listening on a background thread.</summary>
		public ChatSocketServer(IPAddress address, int port)
		{
			this.address = address;
			listener = SocketConnection.Listen(address, port, Handle, Remove);
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			lock (servers)
			{
				servers.Add(this);
			}
		}

		/// <summary>
		/// A summon, combine or upgrade of a user (ChatMessageType GachaCharacter, CombineCharacter, UpgradeCharacter or GachaItem) with
		/// the character or equipment id it made, as a line to everyone in chat; a summoned hero turns the wheel of destiny.
		/// </summary>
		public static void Announce(ChatMessageType type, uint userKey, uint id)
		{
			if (type == ChatMessageType.GachaCharacter)
			{
				Interlocked.Increment(ref WheelOfDestinyTotalCount);
				WheelOfDestinyCurrentCount.AddOrUpdate(userKey, 1, (key, count) => count + 1);
			}
			string nickName = FindNickname?.Invoke(userKey) ?? string.Empty;
			// Sent apart from the caller, which may hold the world that a chat packet waits for.
			ThreadPool.QueueUserWorkItem(state =>
			{
				lock (servers)
				{
					foreach (ChatSocketServer server in servers)
					{
						lock (server)
						{
							server.connections.ForEach(c => c.Send(ChatPacketType.SendMessage, (int)type, userKey, nickName, id.ToString()));
						}
					}
				}
			});
		}

		public void Stop()
		{
			listener.Stop();
			lock (servers)
			{
				servers.Remove(this);
			}
			lock (this)
			{
				connections.ForEach(c => c.Close());
			}
		}

		void Remove(SocketConnection connection)
		{
			lock (this)
			{
				connections.Remove(connection);
			}
		}

		static string Date(DateTime time)
		{
			return time.ToString(Account.DateFormat);
		}

		string Nickname(SocketConnection connection)
		{
			return FindNickname != null ? FindNickname(connection.UserKey) : connection.NickName;
		}

		void Handle(SocketConnection connection, PacketReadStream stream, byte[] packet)
		{
			uint userKey, accountKey;
			int channelNo;
			string text;
			lock (this)
			{
				switch ((ChatPacketType)stream.Type)
				{
				case ChatPacketType.Authorize:
					stream.Read(out accountKey);
					stream.Read(out connection.UserKey);
					stream.Read(out text);
					stream.Read(out channelNo);
					if (CheckSession != null && !CheckSession(accountKey, text))
					{
						connection.Send(ChatPacketType.Error, (int)ErrorCode.ERROR_SESSION_EXPIRED, "session expired");
						break;
					}
					DateTime tomorrow = DateTime.Today.AddDays(1);
					connection.Send(ChatPacketType.Authorize, channelNo < 1 || channelNo > MaxChannelCount ? 1 : channelNo, address.ToString(), Port, MaxChannelCount, Date(DateTime.Now), Date(tomorrow), Date(tomorrow));
					break;
				case ChatPacketType.EnterChannel:
				case ChatPacketType.ChangeChannel:
					stream.Read(out connection.UserKey);
					stream.Read(out channelNo);
					if (channelNo < 1 || channelNo > MaxChannelCount)
					{
						connection.Send(ChatPacketType.Error, (int)ErrorCode.ERROR_CHATSERVER_WRONG_CHANNELNO, "wrong channel " + channelNo);
						break;
					}
					connection.ChannelID = channelNo;
					if (!connections.Contains(connection))
					{
						connections.Add(connection);
					}
					// Port 0: the channel is on this same server.
					if (stream.Type == (ushort)ChatPacketType.EnterChannel)
					{
						connection.Send(ChatPacketType.EnterChannel, channelNo);
					}
					else
					{
						connection.Send(ChatPacketType.ChangeChannel, channelNo, string.Empty, 0);
					}
					break;
				case ChatPacketType.KeepAlive:
					connection.Send(ChatPacketType.KeepAlive, WheelOfDestinyTotalCount, WheelOfDestinyCurrentCount.GetValueOrDefault(connection.UserKey), Events?.Invoke() ?? string.Empty, string.Empty, false);
					break;
				case ChatPacketType.SendMessage:
					string nickName, message;
					int type;
					stream.Read(out userKey);
					stream.Read(out nickName);
					stream.Read(out message);
					stream.Read(out type);
					// The nickname travels as "arenaTitle|nickname".
					connection.NickName = nickName.Substring(nickName.IndexOf('|') + 1);
					foreach (SocketConnection c in connections.Where(c => c.ChannelID == connection.ChannelID))
					{
						c.Send(ChatPacketType.SendMessage, type, userKey, nickName, message);
					}
					break;
				case ChatPacketType.GetNextArenaRankUpdateDateTime:
					connection.Send(ChatPacketType.GetNextArenaRankUpdateDateTime, Date(DateTime.Today.AddDays(1)));
					break;
				case ChatPacketType.GetOnlineAllies:
					List<uint> allyKeys;
					stream.Read(out userKey);
					stream.Read(out allyKeys);
					connection.Send(ChatPacketType.GetOnlineAllies, allyKeys.Where(k => connections.Any(c => c.UserKey == k)).ToList());
					break;
				case ChatPacketType.InviteUser:
					int dungeonID, battleChannelID;
					stream.Read(out userKey);
					stream.Read(out text);
					stream.Read(out dungeonID);
					stream.Read(out battleChannelID);
					foreach (SocketConnection c in connections.Where(c => c.UserKey == userKey))
					{
						c.Send(ChatPacketType.InviteUser, connection.UserKey, Nickname(connection), dungeonID, battleChannelID);
					}
					break;
				case ChatPacketType.RejectUser:
					int cause;
					stream.Read(out userKey);
					stream.Read(out cause);
					foreach (SocketConnection c in connections.Where(c => c.UserKey == userKey))
					{
						c.Send(ChatPacketType.RejectUser, connection.UserKey, Nickname(connection), cause);
					}
					break;
				}
			}
		}
	}
}
