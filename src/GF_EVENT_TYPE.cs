/// <summary>
/// The events reported to the publisher SDK; the name is the event's name.
/// </summary>
public enum GF_EVENT_TYPE
{
	roleCreate,
	monthlyService,
}
