/// <summary>
/// Chat kinds in declared order: Normal 0, Raid 1, Guild 2.
/// </summary>
public enum EChatType
{
	Normal,
	Raid,
	Guild,
}
