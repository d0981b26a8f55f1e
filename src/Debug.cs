/// <summary>
/// The game's log: UnityEngine.Debug with a switch. SetDebug(false) quiets Log and LogWarning;
/// errors always print.
/// </summary>
public static class Debug
{
	static bool isDebug = true;

	public static void SetDebug(bool enable)
	{
		isDebug = enable;
	}

	public static void Log(object message)
	{
		if (isDebug)
			UnityEngine.Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		if (isDebug)
			UnityEngine.Debug.LogWarning(message);
	}

	public static void LogWarning(object message, UnityEngine.Object context)
	{
		if (isDebug)
			UnityEngine.Debug.LogWarning(message, context);
	}

	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}
}
