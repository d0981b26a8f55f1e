namespace Protocol
{
	/// <summary> Kinds of the packets that party members relay to each other through the battle server. </summary>
	public enum BattleP2PPacketType
	{
		EGE_RAID_STATUS = 1,
		EGE_USE_SKILL,
		EGE_RAID_MONSTER_KILL,
	}
}
