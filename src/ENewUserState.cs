/// <summary>
/// Steps of a new user's first start, reported through Root.SetNewUserState.
/// </summary>
public enum ENewUserState
{
	GetCDNInfo,
	GetEnvInfo,
	StartDownload,
	Downloading1,
	Downloading10,
	Downloading30,
	Downloading50,
	Downloading80,
	Downloading100,
	CompletedDownload,
	FailedDownload,
	CompletedPatchData,
	FailedPatchData,
	CompletedAuthFenvirio,
	CompeltedAccountLogin,
	CompeltedUserLogin,
}
