/// <summary>
/// None is 0, and the face states Idle to Dead take 1 to 6.
/// </summary>
public enum EFaceAnimation
{
	None,
	Idle,
	Laugh,
	Damage,
	Stun,
	Sleep,
	Dead,
}
