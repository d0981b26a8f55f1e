/// <summary>
/// Leaderboard kinds in declared order: UserEXP 0, Arena 1, Gold 2.
/// </summary>
public enum EGoogleLeaderboardType
{
	UserEXP,
	Arena,
	Gold,
}
