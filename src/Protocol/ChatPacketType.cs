namespace Protocol
{
	/// <summary> Chat packet types; a request and its answer share one type. </summary>
	public enum ChatPacketType : ushort
	{
		Authorize = 1,
		EnterChannel,
		ChangeChannel,
		KeepAlive,
		SendMessage,
		GetNextArenaRankUpdateDateTime,
		GetOnlineAllies,
		InviteUser,
		RejectUser,
		Error,
	}
}
