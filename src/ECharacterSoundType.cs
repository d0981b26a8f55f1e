/// <summary>
/// Character sound kinds numbered 0 to 3, with Custom last.
/// </summary>
public enum ECharacterSoundType
{
	Idle,
	Damaged,
	Die,
	Custom,
}
