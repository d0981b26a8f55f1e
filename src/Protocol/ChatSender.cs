/*
 * Builds chat requests: each method hands SendPacket the packet type as a ushort followed by its
 * arguments in a fixed order, and returns whatever SendPacket returns.
 */
using System.Collections.Generic;

namespace Protocol
{
	/// <summary> Requests to the chat manager (Authorize) and the chat server (the rest). </summary>
	public class ChatSender : PacketSender
	{
		public bool Authorize(uint accountKey, uint userKey, string sessionKey, int channelNo)
		{
			return SendPacket((ushort)ChatPacketType.Authorize, accountKey, userKey, sessionKey, channelNo);
		}

		public bool EnterChannel(uint userKey, int channelNo)
		{
			return SendPacket((ushort)ChatPacketType.EnterChannel, userKey, channelNo);
		}

		public bool ChangeChannel(uint userKey, int channelNo)
		{
			return SendPacket((ushort)ChatPacketType.ChangeChannel, userKey, channelNo);
		}

		public bool KeepAlive(uint userKey)
		{
			return SendPacket((ushort)ChatPacketType.KeepAlive, userKey);
		}

		public bool SendMessage(uint userKey, string nickName, string message, ChatMessageType type)
		{
			// The message type goes last here, while an incoming SendMessage packet is read with
			// the type first.
			return SendPacket((ushort)ChatPacketType.SendMessage, userKey, nickName, message, type);
		}

		public bool GetNextArenaRankUpdateDateTime(uint userKey)
		{
			return SendPacket((ushort)ChatPacketType.GetNextArenaRankUpdateDateTime, userKey);
		}

		public bool GetOnlineAllies(uint userKey, List<uint> allyKeys)
		{
			// The whole ally list goes as one argument; ChatReceiver reads the reply's online keys
			// back as one list.
			return SendPacket((ushort)ChatPacketType.GetOnlineAllies, userKey, allyKeys);
		}

		/// <summary> dungeonID 0 withdraws an invitation sent before. </summary>
		public bool InviteUser(uint inviteUserKey, string inviteUserNickname, int dungeonID, int battleChannelID)
		{
			return SendPacket((ushort)ChatPacketType.InviteUser, inviteUserKey, inviteUserNickname, dungeonID, battleChannelID);
		}

		public bool RejectUser(uint targetUserKey, InviteRejectType cause)
		{
			// cause is passed as InviteRejectType; the matching incoming packet is read as an int
			// and cast back.
			return SendPacket((ushort)ChatPacketType.RejectUser, targetUserKey, cause);
		}
	}
}
