/// <summary>
/// CompletionInfo.type values that are not a mission of the data (server notices).
/// </summary>
public static class CompletionType
{
	public const int VipCashBackNotice = (int)ECompletionType.VipCashBack;
}
