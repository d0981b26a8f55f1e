/// <summary>
/// Completion term kinds in order: DAILY 0, WEEKLY 1, MONTHLY 2.
/// </summary>
public enum ECompletionTermType
{
	DAILY,
	WEEKLY,
	MONTHLY,
}
