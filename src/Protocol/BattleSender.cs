using System.Collections.Generic;

namespace Protocol
{
	/// <summary>
	/// Requests to the battle manager and the battle server. The server knows the sender by its
	/// connection, so only keep-alive, out-user and message name the user.
	/// </summary>
	public class BattleSender : PacketSender
	{
		private object[] enterChannelFields;

		public bool KeepAlive(uint userKey)
		{
			return SendPacket((ushort)BattlePacketType.KeepAlive, userKey);
		}

		public bool OutUser(uint userKey, uint targetUserKey)
		{
			return SendPacket((ushort)BattlePacketType.OutUser, userKey, targetUserKey);
		}

		/// <summary> channelID 0 opens a new channel; any other joins that channel. </summary>
		public bool EnterChannel(uint accountKey, uint userKey, string sessionKey, byte battleType, int dungeonID, byte option, string nickName, int gameDBServerID, uint[] charKeys, int channelID)
		{
			enterChannelFields = new object[] { accountKey, userKey, sessionKey, battleType, dungeonID, option, nickName, gameDBServerID, charKeys, channelID };

			return SendPacket((ushort)BattlePacketType.EnterChannel, enterChannelFields);
		}

		/// <summary> Enters the given channel again with what the last full EnterChannel sent, as on the battle server after the start. </summary>
		public bool EnterChannel(int channelID)
		{
			enterChannelFields[enterChannelFields.Length - 1] = channelID;

			return SendPacket((ushort)BattlePacketType.EnterChannel, enterChannelFields);
		}

		public bool StartBattle()
		{
			return SendPacket((ushort)BattlePacketType.StartBattle);
		}

		public bool SendInviteUser(int isInvite, string nickName)
		{
			return SendPacket((ushort)BattlePacketType.InviteUser, isInvite, nickName);
		}

		public bool PlayBattle()
		{
			return SendPacket((ushort)BattlePacketType.PlayBattle);
		}

		public bool SelectReward(int slotNo)
		{
			return SendPacket((ushort)BattlePacketType.SelectReward, slotNo);
		}

		public bool PlayBattleP2PPacket_Status(List<int> listStatus, int bossSequence, int bossHP)
		{
			return SendPacket((ushort)BattlePacketType.PlayBattleP2PPacket, BattleP2PPacketType.EGE_RAID_STATUS, listStatus, bossSequence, bossHP);
		}

		public bool PlayBattleP2PPacket_KilledRaidMonster()
		{
			return SendPacket((ushort)BattlePacketType.PlayBattleP2PPacket, BattleP2PPacketType.EGE_RAID_MONSTER_KILL);
		}

		public bool PlayBattleP2PPacket_UseSkill(int charKey, int charHP, uint skillID)
		{
			return SendPacket((ushort)BattlePacketType.PlayBattleP2PPacket, BattleP2PPacketType.EGE_USE_SKILL, charKey, charHP, skillID);
		}

		public bool ExitBattle()
		{
			return SendPacket((ushort)BattlePacketType.ExitBattle);
		}

		public bool FinishBattle(EBattleResultType battleResult)
		{
			return SendPacket((ushort)BattlePacketType.FinishBattle, battleResult);
		}

		public bool StopBattle()
		{
			return SendPacket((ushort)BattlePacketType.StopBattle);
		}

		public bool SendMessage(uint userKey, string nickName, string message)
		{
			return SendPacket((ushort)BattlePacketType.SendMessage, userKey, nickName, message);
		}
	}
}
