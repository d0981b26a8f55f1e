using System;
using System.Collections;

/// <summary>
/// Handles what the servers report about the game's state on their own.
/// </summary>
public static class NetworkHelper
{
	/// <summary>
	/// A status with "maintenance" above 0 ends the session: the player is told the maintenance
	/// "time" and goes back to the title.
	/// </summary>
	public static void CheckGameStatus(Hashtable status)
	{
		if (status.ContainsKey("maintenance") && Convert.ToInt32(status["maintenance"]) > 0)
		{
			ErrorHandler.Alert_GoTitle(string.Format(Localization.Localize("ERROR_LOGIN_UNDER_INSPECTION"), status["time"]));
		}
	}
}
