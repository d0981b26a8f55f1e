/// <summary>
/// Lose is 0 and Win 1; FinishBattle casts the received int here.
/// </summary>
public enum EBattleResultType
{
	Lose,
	Win,
}
