/// <summary>
/// Win is 0 and Lose 1, the reverse of EBattleResultType.
/// </summary>
public enum EArenaResultType
{
	Win,
	Lose,
}
