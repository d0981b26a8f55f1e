/// <summary>
/// BattleNormal is 0 and BattleRaid 1, in declared order.
/// </summary>
public enum EDungeonType
{
	BattleNormal,
	BattleRaid,
}
