/// <summary>
/// Ally request states numbered 0 to 3, from None through Allied.
/// </summary>
public enum EAllyStateType
{
	None,
	Request,
	WaittingForAccept,
	Allied,
}
