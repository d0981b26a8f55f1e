/*
 * Decodes chat packets by type and passes their fields to the matching Func field, reading them in
 * the exact order the server wrote them. Authorize brings the channel, server address and several
 * date-times as strings, and KeepAlive brings counts, status text and a flag. The others carry a
 * channel, a message, a list of online ally keys or an invitation. Unknown types are dropped, and
 * handler results are ignored.
 */
using System;
using System.Collections.Generic;

namespace Protocol
{
	/// <summary> Answers and notices of the chat manager and chat server, raised as events. </summary>
	public class ChatReceiver : PacketReceiver
	{
		public Func<int, string, int, int, string, string, string, bool> OnAuthorize;
		public Func<int, bool> OnEnterChannel;
		public Func<int, string, int, bool> OnChangeChannel;
		public Func<string, bool> OnGetNextArenaRankUpdateDateTime;
		public Func<int, int, string, string, bool, bool> OnKeepAlive;
		public Func<ChatMessageType, uint, string, string, bool> OnSendMessage;
		public Func<List<uint>, bool> OnGetOnlineAllies;
		public Func<uint, string, int, int, bool> OnInviteUser;
		public Func<uint, string, InviteRejectType, bool> OnRejectUser;
		/// <summary>
		/// Every handler for a type that can arrive must be set before Dispatch runs; a null field
		/// throws NullReferenceException.
		/// </summary>
		public Func<int, string, bool> OnError;

		protected override void Dispatch(PacketReadStream stream)
		{
			switch((ChatPacketType)stream.Type)
			{
			case ChatPacketType.Authorize:
			{
				int channelNo, port, maxChannelCount;
				string ip, currentDateTime, nextArenaRankUpdateDateTime, nextHeroTournamentRankUpdateDateTime;
				// Seven fields in fixed order; the three date-times stay strings, so parsing them
				// is up to OnAuthorize.
				stream.Read(out channelNo);
				stream.Read(out ip);
				stream.Read(out port);
				stream.Read(out maxChannelCount);
				stream.Read(out currentDateTime);
				stream.Read(out nextArenaRankUpdateDateTime);
				stream.Read(out nextHeroTournamentRankUpdateDateTime);
				OnAuthorize(channelNo, ip, port, maxChannelCount, currentDateTime, nextArenaRankUpdateDateTime, nextHeroTournamentRankUpdateDateTime);
				break;
			}
			case ChatPacketType.EnterChannel:
			{
				int channelNo;
				stream.Read(out channelNo);
				OnEnterChannel(channelNo);
				break;
			}
			case ChatPacketType.ChangeChannel:
			{
				int channelNo, port;
				string ip;
				stream.Read(out channelNo);
				// The channel number comes before the address and port here; reading them in
				// another order would misalign the packet.
				stream.Read(out ip);
				stream.Read(out port);
				OnChangeChannel(channelNo, ip, port);
				break;
			}
			case ChatPacketType.GetNextArenaRankUpdateDateTime:
			{
				string dateTime;
				stream.Read(out dateTime);
				OnGetNextArenaRankUpdateDateTime(dateTime);
				break;
			}
			case ChatPacketType.KeepAlive:
			{
				int totalCount, currentCount;
				string events, gameStatus;
				bool isUpdatingArenaRank;
				stream.Read(out totalCount);
				stream.Read(out currentCount);
				stream.Read(out events);
				stream.Read(out gameStatus);
				stream.Read(out isUpdatingArenaRank);
				OnKeepAlive(totalCount, currentCount, events, gameStatus, isUpdatingArenaRank);
				break;
			}
			case ChatPacketType.SendMessage:
			{
				int type;
				uint key;
				string nickName, message;
				stream.Read(out type);
				stream.Read(out key);
				stream.Read(out nickName);
				stream.Read(out message);
				OnSendMessage((ChatMessageType)type, key, nickName, message);
				break;
			}
			case ChatPacketType.GetOnlineAllies:
			{
				List<uint> onlineAllyKeys;
				// The whole key list comes from one Read call; its encoding belongs to
				// PacketReadStream.
				stream.Read(out onlineAllyKeys);
				OnGetOnlineAllies(onlineAllyKeys);
				break;
			}
			case ChatPacketType.InviteUser:
			{
				uint key;
				string nickName;
				int dungeonID, battleChannelID;
				stream.Read(out key);
				stream.Read(out nickName);
				stream.Read(out dungeonID);
				// Same order as ChatSender.InviteUser's arguments: key, nickname, dungeon id,
				// battle channel id.
				stream.Read(out battleChannelID);
				OnInviteUser(key, nickName, dungeonID, battleChannelID);
				break;
			}
			case ChatPacketType.RejectUser:
			{
				uint key;
				string nickName;
				int cause;
				stream.Read(out key);
				stream.Read(out nickName);
				stream.Read(out cause);
				// cause is cast to InviteRejectType without a check on its range.
				OnRejectUser(key, nickName, (InviteRejectType)cause);
				break;
			}
			case ChatPacketType.Error:
			{
				int errorCode;
				string errorMessage;
				stream.Read(out errorCode);
				stream.Read(out errorMessage);
				OnError(errorCode, errorMessage);
				break;
			}
			}
		}
	}
}
