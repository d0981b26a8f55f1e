/// <summary>
/// Using is set to 3; no other value has a name.
/// </summary>
public enum EDataState
{
	Using = 3,
}
