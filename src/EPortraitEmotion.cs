/// <summary>
/// Six portrait emotions numbered 0 to 5, with Normal first.
/// </summary>
public enum EPortraitEmotion
{
	Normal,
	Angry,
	Shout,
	Happy,
	Joy,
	Sad,
}
