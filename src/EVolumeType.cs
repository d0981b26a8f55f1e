/// <summary>
/// SUB is set to 1; value 0 has no name.
/// </summary>
public enum EVolumeType
{
	SUB = 1,
}
