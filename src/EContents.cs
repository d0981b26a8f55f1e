/// <summary>
/// Raid is set to 2; values 0 and 1 have no name.
/// </summary>
public enum EContents
{
	Raid = 2,
}
