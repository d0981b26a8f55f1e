/// <summary>
/// Contents opened by the last cleared dungeon; the names are the keys of the openContents table.
/// </summary>
public enum EContentsByLastDungeon
{
	SingleRaidEasy,
	SingleRaidNormal,
	SingleRaidHard,
	MultiRaidEasy,
	MultiRaidNormal,
	MultiRaidHard,
	Arena,
	Treasure,
	Daily,
	MultiRaidSpiderQueenEasy,
	SingleRaidSpiderQueenEasy,
	SingleRaidSpiderQueenNormal,
	PhedasNormal,
	PhedasHard,
	SaintWestSouthEasy,
	SaintWestSouthNormal,
	SaintWestSouthHard,
	SaintWestNorthEasy,
	SaintWestNorthNormal,
	SaintWestNorthHard,
	MultiRaidCyclopEasy,
	MultiRaidCyclopNormal,
	MultiRaidCyclopHard,
	SingleRaidCyclopEasy,
	SingleRaidCyclopNormal,
	SingleRaidCyclopHard,
	Max,
}
