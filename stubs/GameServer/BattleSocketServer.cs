// Stand-in for the game's battle sockets: the battle manager and the battle server on one port, in the packet form of src/Protocol.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Protocol;

namespace GameServer
{
	/// <summary>
	/// A party opens or joins a channel, its master starts the battle (the answer points back at
	/// this same address), and every member's requests go to the party: play once every member is
	/// ready, relayed P2P packets, reward picks and the first finish. No battle rules.
	/// </summary>
	public class BattleSocketServer
	{
		/// <summary>Checks an EnterChannel's account and session keys; null accepts any.</summary>
		public static Func<uint, string, bool> CheckSession;
		/// <summary>A deck slot's {ID, level, enchant level, ultimate} by user and character key; null or a null answer sends an empty slot.</summary>
		public static Func<uint, uint, int[]> GetCharacter;

		class Member
		{
			public uint userKey;
			public string nickName;
			public int gameDBServerID;
			public List<uint> charKeys;
			public SocketConnection connection;
		}

		class Channel
		{
			public int id, dungeonID, battleType;
			public bool started, finished;
			public List<Member> members = new List<Member>();
			/// <summary>The members whose PlayBattle came; the party plays once all of them are ready.</summary>
			public HashSet<uint> ready = new HashSet<uint>();
		}

		readonly IPAddress address;
		readonly List<Channel> channels = new List<Channel>();
		int lastChannelID;
		readonly TcpListener listener;

		public int Port { get; }

		/// <summary>Starts listening on a background thread.</summary>
		public BattleSocketServer(IPAddress address, int port)
		{
			this.address = address;
			listener = SocketConnection.Listen(address, port, Handle, Remove);
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			listener.Stop();
			lock (this)
			{
				channels.SelectMany(c => c.members).Where(m => m.connection != null).ToList().ForEach(m => m.connection.Close());
			}
		}

		/// <summary>A member: key, nickname, game DB server, online, then five deck slots of key, ID, level, enchant and ultimate.</summary>
		static void AddMember(List<object> fields, Member member)
		{
			fields.AddRange(new object[] { (int)member.userKey, member.nickName, member.gameDBServerID, member.connection != null });
			for (int i = 0; i < 5; i++)
			{
				uint key = i < member.charKeys.Count ? member.charKeys[i] : 0;
				int[] character = key != 0 && GetCharacter != null ? GetCharacter(member.userKey, key) : null;
				fields.Add(key);
				fields.Add(character != null ? (uint)character[0] : 0u);
				fields.AddRange(character != null ? new object[] { character[1], character[2], character[3] } : new object[] { 0, 0, 0 });
			}
		}

		static object[] WithParty(IEnumerable<Member> party, params object[] head)
		{
			List<object> fields = new List<object>(head);
			fields.Add(party.Count());
			foreach (Member member in party)
			{
				AddMember(fields, member);
			}
			return fields.ToArray();
		}

		static void Send(IEnumerable<Member> members, BattlePacketType type, params object[] fields)
		{
			foreach (Member member in members.Where(m => m.connection != null).ToList())
			{
				member.connection.Send(type, fields);
			}
		}

		Channel Find(SocketConnection connection)
		{
			return channels.FirstOrDefault(c => c.members.Any(m => m.connection == connection));
		}

		void Leave(Channel channel, Member member)
		{
			channel.members.Remove(member);
			if (channel.members.Count == 0)
			{
				channels.Remove(channel);
			}
		}

		/// <summary>A member who drops before the start leaves the channel; after it the place is kept for the battle server hop.</summary>
		void Remove(SocketConnection connection)
		{
			lock (this)
			{
				Channel channel = Find(connection);
				if (channel == null)
				{
					return;
				}
				Member member = channel.members.First(m => m.connection == connection);
				member.connection = null;
				if (!channel.started)
				{
					Leave(channel, member);
					Send(channel.members, BattlePacketType.OutUser, (int)member.userKey, EChannelOutType.Disconnect);
				}
			}
		}

		void Handle(SocketConnection connection, PacketReadStream stream, byte[] packet)
		{
			lock (this)
			{
				if (stream.Type == (ushort)BattlePacketType.EnterChannel)
				{
					EnterChannel(connection, stream);
					return;
				}

				Channel channel = Find(connection);
				if (channel == null)
				{
					return;
				}
				Member self = channel.members.First(m => m.connection == connection);
				IEnumerable<Member> others = channel.members.Where(m => m != self);

				switch ((BattlePacketType)stream.Type)
				{
				case BattlePacketType.OutUser:
					uint userKey, targetUserKey;
					stream.Read(out userKey);
					stream.Read(out targetUserKey);
					Member target = channel.members.FirstOrDefault(m => m.userKey == targetUserKey);
					if (target != null)
					{
						Send(channel.members, BattlePacketType.OutUser, (int)targetUserKey, target == self ? EChannelOutType.Exit : EChannelOutType.Kick);
						Leave(channel, target);
					}
					break;
				case BattlePacketType.InviteUser:
					int isInvite;
					string nickName;
					stream.Read(out isInvite);
					stream.Read(out nickName);
					Send(others, BattlePacketType.InviteUser, isInvite, nickName);
					break;
				case BattlePacketType.StartBattle:
					channel.started = true;
					Send(channel.members, BattlePacketType.StartBattle, WithParty(channel.members, channel.id, address.ToString(), Port));
					break;
				case BattlePacketType.StopBattle:
					Send(channel.members, BattlePacketType.StopBattle);
					break;
				case BattlePacketType.PlayBattle:
					if (channel.ready.Add(self.userKey) && channel.members.All(m => channel.ready.Contains(m.userKey)))
					{
						Send(channel.members, BattlePacketType.PlayBattle);
					}
					break;
				case BattlePacketType.PlayBattleP2PPacket:
					// Relayed as it came, with the sender's user key in front of the fields.
					byte[] relay = new byte[packet.Length + 4];
					Buffer.BlockCopy(packet, 0, relay, 0, PacketReadStream.HeaderSize);
					Buffer.BlockCopy(BitConverter.GetBytes((ushort)relay.Length), 0, relay, 0, 2);
					Buffer.BlockCopy(BitConverter.GetBytes((int)self.userKey), 0, relay, PacketReadStream.HeaderSize, 4);
					Buffer.BlockCopy(packet, PacketReadStream.HeaderSize, relay, PacketReadStream.HeaderSize + 4, packet.Length - PacketReadStream.HeaderSize);
					foreach (Member member in others.Where(m => m.connection != null).ToList())
					{
						member.connection.SendRaw(relay);
					}
					break;
				case BattlePacketType.ExitBattle:
					Send(others, BattlePacketType.ExitBattle, self.userKey);
					Leave(channel, self);
					break;
				case BattlePacketType.SelectReward:
					int slotNo;
					stream.Read(out slotNo);
					Send(channel.members, BattlePacketType.SelectReward, self.userKey, slotNo);
					break;
				case BattlePacketType.FinishBattle:
					int battleResult;
					stream.Read(out battleResult);
					if (!channel.finished)
					{
						channel.finished = true;
						Send(channel.members, BattlePacketType.FinishBattle, battleResult);
					}
					break;
				case BattlePacketType.SendMessage:
					string message;
					stream.Read(out userKey);
					stream.Read(out nickName);
					stream.Read(out message);
					Send(channel.members, BattlePacketType.SendMessage, ChatMessageType.Raid, userKey, nickName, message);
					break;
				}
			}
		}

		/// <summary>Channel 0 opens a channel; a member coming back (after the start) takes up its place again.</summary>
		void EnterChannel(SocketConnection connection, PacketReadStream stream)
		{
			Member member = new Member();
			uint accountKey;
			string sessionKey;
			byte battleType, option;
			int dungeonID, channelID;
			stream.Read(out accountKey);
			stream.Read(out member.userKey);
			stream.Read(out sessionKey);
			stream.Read(out battleType);
			stream.Read(out dungeonID);
			stream.Read(out option);
			stream.Read(out member.nickName);
			stream.Read(out member.gameDBServerID);
			stream.Read(out member.charKeys);
			stream.Read(out channelID);
			member.connection = connection;

			if (CheckSession != null && !CheckSession(accountKey, sessionKey))
			{
				connection.Send(BattlePacketType.Error, (int)ErrorCode.ERROR_SESSION_EXPIRED, "session expired");
				return;
			}

			Channel channel;
			if (channelID == 0)
			{
				channel = new Channel { id = ++lastChannelID, dungeonID = dungeonID, battleType = battleType };
				channels.Add(channel);
			}
			else
			{
				channel = channels.FirstOrDefault(c => c.id == channelID);
				if (channel == null)
				{
					connection.Send(BattlePacketType.Error, (int)ErrorCode.ERROR_BATTLESERVER_CHANNEL_DESTROY, "no channel " + channelID);
					return;
				}
			}

			Member known = channel.members.FirstOrDefault(m => m.userKey == member.userKey);
			IEnumerable<Member> others = channel.members.Where(m => m.userKey != member.userKey);
			if (known != null)
			{
				known.connection = connection;
				Send(others, BattlePacketType.ReJoinBattle, member.userKey);
			}
			else
			{
				List<object> fields = new List<object>();
				AddMember(fields, member);
				Send(others, BattlePacketType.JoinUser, fields.ToArray());
				channel.members.Add(member);
			}
			connection.Send(BattlePacketType.EnterChannel, WithParty(others.ToList(), channel.id, channel.dungeonID, channel.battleType));
		}
	}
}
