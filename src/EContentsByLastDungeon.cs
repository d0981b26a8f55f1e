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
	Max,
	// The Cyclops raids are the first raids (UISelectRaid shows them by those keys).
	MultiRaidCyclopEasy = MultiRaidEasy,
	MultiRaidCyclopNormal = MultiRaidNormal,
	MultiRaidCyclopHard = MultiRaidHard,
	SingleRaidCyclopEasy = SingleRaidEasy,
	SingleRaidCyclopNormal = SingleRaidNormal,
	SingleRaidCyclopHard = SingleRaidHard,
}
