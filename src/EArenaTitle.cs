/// <summary>
/// Three arena titles numbered 0 to 2 in declared order.
/// </summary>
public enum EArenaTitle
{
	Novice,
	TENBOYS,
	SSS,
}
