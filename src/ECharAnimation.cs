/// <summary>
/// Five character animation states numbered 0 to 4, in declared order.
/// </summary>
public enum ECharAnimation
{
	Idle,
	ShowJump,
	Attack1,
	SitDown,
	Win,
}
