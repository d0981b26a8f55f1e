/// <summary>
/// Mission states: NotCompleted is 0 and Acceptable is 1.
/// </summary>
public enum EMissionState
{
	NotCompleted,
	Acceptable,
}
