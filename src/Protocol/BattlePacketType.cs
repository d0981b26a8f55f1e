namespace Protocol
{
	/// <summary> Battle packet types; a request and its answer share one type. </summary>
	public enum BattlePacketType : ushort
	{
		EnterChannel = 1,
		JoinUser,
		OutUser,
		InviteUser,
		StartBattle,
		StopBattle,
		PlayBattle,
		PlayBattleP2PPacket,
		ExitBattle,
		SelectReward,
		FinishBattle,
		ReJoinBattle,
		SendMessage,
		KeepAlive,
		Error,
	}
}
