/// <summary>
/// The contents whose first opening the lobby screens announce once (GameDataManager's open
/// contents flags).
/// </summary>
public static class UIContentSelect
{
	public static class ContentsType
	{
		public const int ARENA = 1;
		public const int EXPEDITION = (int)EContents.Raid;
		public const int DAILY = 3;
		public const int HOTTIME = 4;
	}
}
