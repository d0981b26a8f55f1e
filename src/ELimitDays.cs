/// <summary>
/// The LIMIT_DAYS of a DataBattleArea: the day of the week a daily dungeon opens (DayOfWeek + 1);
/// None for the other areas.
/// </summary>
public enum ELimitDays
{
	None,
	Sunday,
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday,
	Saturday,
}
