/// <summary>
/// The publisher SDK's account of the player.
/// </summary>
public class GFUserInfo
{
	public enum LoginType
	{
		NotLogin,
		GuestLogin,
		FBLogin,
		GFLogin,
		GGLogin,
	}

	public LoginType loginType = LoginType.NotLogin;

	/// <summary>
	/// The SDK's login answer: the account's game id, e.g. "guest:" + the device id.
	/// </summary>
	public string Info = string.Empty;

	public string g_GameId
	{
		get { return Info; }
	}
}
