/// <summary>
/// Holds a single member, Landing, with the default value 0.
/// </summary>
public enum EDeckPos
{
	Landing,
}
