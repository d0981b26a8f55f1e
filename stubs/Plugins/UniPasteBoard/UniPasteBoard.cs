// Stand-in for the clipboard plug-in: the copied text is printed.
using UnityEngine;

public static class UniPasteBoard
{
	public static void SetClipBoardString(string text)
	{
		Debug.Log("[clipboard] " + text);
	}
}
