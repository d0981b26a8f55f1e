namespace Protocol
{
	/// <summary> Values below 5, after Normal and Notice, are the character announcements. </summary>
	public enum ChatMessageType
	{
		Normal,
		Notice,
		GachaCharacter,
		CombineCharacter,
		UpgradeCharacter,
		GachaItem,
		Guild,
		GuildNotice,
		Raid,
		RaidNotice,
	}
}
