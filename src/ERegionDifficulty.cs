/// <summary>
/// Difficulties in declared order: Easy 0, Normal 1, Hard 2.
/// </summary>
public enum ERegionDifficulty
{
	Easy,
	Normal,
	Hard,
}
