public enum EBattleAreaType
{
	BattleWave = 0,
	ItemDungeon = 1,
	SingleRaid = 2,
	// 3 is the tutorial area
	MultiRaid = 4,
}
