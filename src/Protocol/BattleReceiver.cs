/*
 * Decodes each battle packet by its type and hands the fields to the matching Func field. Dispatch
 * reads every field in the order the sender wrote it, then calls the handler. Party lists come
 * through ReadPartyInfos, which leaves the per-member layout to the subclass's ReadPartyInfo.
 * Handler return values are ignored, and a type with no case is dropped.
 */
using System;
using System.Collections.Generic;

namespace Protocol
{
	/// <summary>
	/// Answers and notices of the battle manager and battle server, raised as events. The client
	/// reads each party member into its own TPartyInfo.
	/// </summary>
	public abstract class BattleReceiver<TPartyInfo> : PacketReceiver
	{
		/// <summary>
		/// These are plain delegate fields, not events: every handler for a packet that can arrive
		/// must be set first, since calling a null one throws NullReferenceException.
		/// </summary>
		public Func<int, int, EBattleServerType, List<TPartyInfo>, bool> OnEnterChannel;
		public Func<TPartyInfo, bool> OnJoinUser;
		public Func<int, EChannelOutType, bool> OnOutUser;
		public Func<int, string, bool> OnInviteUser;
		public Func<int, string, int, List<TPartyInfo>, bool> OnStartBattle;
		public Func<bool> OnStopBattle;
		public Func<bool> OnPlayBattle;
		public Func<PacketReadStream, bool> OnPlayBattleP2PPacket;
		public Func<uint, bool> OnExitBattle;
		public Func<uint, int, bool> OnSelectReward;
		public Func<EBattleResultType, bool> OnFinishBattle;
		public Func<uint, bool> OnReJoinBattle;
		public Func<ChatMessageType, uint, string, string, bool> OnSendMessage;
		public Func<bool> OnKeepAlive;
		public Func<int, string, bool> OnError;

		protected abstract TPartyInfo ReadPartyInfo(PacketReadStream stream);

		/// <summary>
		/// A count comes first, then that many members; a count of 0 or less yields an empty list.
		/// </summary>
		private List<TPartyInfo> ReadPartyInfos(PacketReadStream stream)
		{
			int count;
			stream.Read(out count);

			List<TPartyInfo> result = new List<TPartyInfo>();
			for(int i = 0; i < count; i++)
			{
				result.Add(ReadPartyInfo(stream));
			}
			return result;
		}

		protected override void Dispatch(PacketReadStream stream)
		{
			// Each case is its own block so locals such as userKey can repeat across cases.
			switch((BattlePacketType)stream.Type)
			{
			case BattlePacketType.EnterChannel:
			{
				int channelID, dungeonID, battleType;
				stream.Read(out channelID);
				stream.Read(out dungeonID);
				stream.Read(out battleType);
				// Enum casts check nothing, so a number with no named member reaches the handler
				// as it is.
				OnEnterChannel(channelID, dungeonID, (EBattleServerType)battleType, ReadPartyInfos(stream));
				break;
			}
			case BattlePacketType.JoinUser:
				OnJoinUser(ReadPartyInfo(stream));
				break;
			case BattlePacketType.OutUser:
			{
				int userKey, outType;
				stream.Read(out userKey);
				stream.Read(out outType);
				OnOutUser(userKey, (EChannelOutType)outType);
				break;
			}
			case BattlePacketType.InviteUser:
			{
				int isInvite;
				string nickName;
				stream.Read(out isInvite);
				stream.Read(out nickName);
				OnInviteUser(isInvite, nickName);
				break;
			}
			case BattlePacketType.StartBattle:
			{
				int channelID, port;
				string ip;
				stream.Read(out channelID);
				stream.Read(out ip);
				stream.Read(out port);
				// The party list follows the address and port, so it is read after them.
				OnStartBattle(channelID, ip, port, ReadPartyInfos(stream));
				break;
			}
			case BattlePacketType.StopBattle:
				OnStopBattle();
				break;
			case BattlePacketType.PlayBattle:
				OnPlayBattle();
				break;
			case BattlePacketType.PlayBattleP2PPacket:
				// The stream is passed on unread; the handler must read the rest itself.
				OnPlayBattleP2PPacket(stream);
				break;
			case BattlePacketType.ExitBattle:
			{
				uint userKey;
				stream.Read(out userKey);
				OnExitBattle(userKey);
				break;
			}
			case BattlePacketType.SelectReward:
			{
				uint userKey;
				int slotNo;
				stream.Read(out userKey);
				stream.Read(out slotNo);
				OnSelectReward(userKey, slotNo);
				break;
			}
			case BattlePacketType.FinishBattle:
			{
				int battleResult;
				stream.Read(out battleResult);
				// 0 becomes Lose and 1 becomes Win, per EBattleResultType.
				OnFinishBattle((EBattleResultType)battleResult);
				break;
			}
			case BattlePacketType.ReJoinBattle:
			{
				uint userKey;
				stream.Read(out userKey);
				OnReJoinBattle(userKey);
				break;
			}
			case BattlePacketType.SendMessage:
			{
				int type;
				uint key;
				string nickName, message;
				stream.Read(out type);
				stream.Read(out key);
				stream.Read(out nickName);
				stream.Read(out message);
				// Same field order as the chat server's SendMessage packet in ChatReceiver.
				OnSendMessage((ChatMessageType)type, key, nickName, message);
				break;
			}
			case BattlePacketType.KeepAlive:
				OnKeepAlive();
				break;
			case BattlePacketType.Error:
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
