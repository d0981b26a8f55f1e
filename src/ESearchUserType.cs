/// <summary>
/// ES_Nickname is set to 1; value 0 has no name.
/// </summary>
public enum ESearchUserType
{
	ES_Nickname = 1,
}
