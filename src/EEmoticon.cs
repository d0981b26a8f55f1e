/// <summary>
/// None is 0, and the six emoticons take 1 to 6.
/// </summary>
public enum EEmoticon
{
	None,
	SMILE,
	ANGRY,
	SATISFACTION,
	CRYING,
	CHEERUP,
	UPGRADABLE,
}
