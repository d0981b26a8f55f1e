/// <summary>
/// The dialogue window that explains a screen (help, first visit of a content).
/// </summary>
public class UIScriptPortrait : UIPortraitScript
{
	/// <summary>
	/// isLobbyUI puts the portraits on the LobbyUI layer, so the lobby's UI camera draws them.
	/// </summary>
	public void Set(string scriptID, bool isLobbyUI)
	{
		Set(scriptID, isLobbyUI ? "LobbyUI" : string.Empty);
	}
}
