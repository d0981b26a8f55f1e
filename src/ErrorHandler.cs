/// <summary>
/// Reports errors that the player has to see.
/// </summary>
public static class ErrorHandler
{
	public static void handle(int errorCode, string errorMessage)
	{
		Debug.LogError(string.Format("ErrorHandler [{0}] {1}", errorCode, errorMessage));
		MessageBoxHelper.ShowMessageBox_OneButton(Localization.Localize("ALERT"), errorMessage, Localization.Localize("CONFIRM"));
	}

	/// <summary>
	/// The session cannot go on: the message's button returns to the title.
	/// </summary>
	public static void Alert_GoTitle(string message)
	{
		Debug.LogError("ErrorHandler::Alert_GoTitle() " + message);
		MessageBoxHelper.ShowMessageBox_OneButton(Localization.Localize("ALERT"), message, Localization.Localize("CONFIRM"), OnMessageBoxCallback_GoTitle);
	}

	static void OnMessageBoxCallback_GoTitle(int buttonIndex, string data)
	{
		NetworkManager.Instance.ReturnToIntro();
	}
}
