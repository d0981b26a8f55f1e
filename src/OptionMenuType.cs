/// <summary>
/// Bits of the "OnRefreshOption" broadcast: which option changed.
/// </summary>
public enum OptionMenuType
{
	Alarm = 1 << 0,
	FPS = 1 << 3,
}
