/// <summary>
/// The clear of a battle area, shown once on the area map: the area cleared and the one it opens.
/// </summary>
public static class AreaClearSequence
{
	public static bool isShow;
	public static uint currentID;
	public static uint nextID;

	public static void Reset()
	{
		isShow = false;
		currentID = 0;
		nextID = 0;
	}
}
