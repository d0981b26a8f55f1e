// Stand-in for the clipboard plug-in: keeps the copied text.
using UnityEngine;

public static class UniPasteBoard
{
	public static string clipBoardString = string.Empty;

	public static void SetClipBoardString(string text)
	{
		clipBoardString = text;
		Debug.Log("[clipboard] " + text);
	}
}
