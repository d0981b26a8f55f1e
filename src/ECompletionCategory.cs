/// <summary>
/// The CATEGORY of a DataCompletion row. Categories 0 to 8 index CompletionHelper's checkers, so
/// a row of the data file takes one of those.
/// </summary>
public enum ECompletionCategory
{
	Tutorial = 0,
	MISSION = 1,
	Event = 2,
	Episode = 4,
	Facebook = 5,
	BOOTCAMP = 7,
	SERVE_QUEST = 8,
	Daily = 9,
	PAY = 10,
}
