/// <summary>
/// Its only member, VIPLevel, carries an explicit value, not the default 0.
/// </summary>
public enum EBalanceType
{
	VIPLevel = 1100012,
}
