/// <summary>
/// What a new user chose on the way, sent with the new-user state.
/// </summary>
public enum ENewUserAction
{
	None,
	ExceptPrologueSkip,
}
