/// <summary>
/// Holds a single member, HeroTournament, with the default value 0.
/// </summary>
public enum EContentsByUserLevel
{
	HeroTournament,
}
