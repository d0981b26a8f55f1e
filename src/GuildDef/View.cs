namespace GuildDef
{
	/// <summary>
	/// The pages of the guild window; each keeps its own sort (Align).
	/// </summary>
	public enum View
	{
		Member,
		Siege,
		Raid,
	}
}
