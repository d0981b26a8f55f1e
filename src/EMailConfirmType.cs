/// <summary>
/// Mail confirm kinds: None 0, ConfirmMessage 1, GetContents 2.
/// </summary>
public enum EMailConfirmType
{
	None,
	ConfirmMessage,
	GetContents,
}
