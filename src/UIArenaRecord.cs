using UnityEngine;

/// <summary>
/// The arena record panel.
/// </summary>
public class UIArenaRecord : MonoBehaviour
{
	/// <summary>
	/// Cleared when the arena info is read again, so the record is filled anew.
	/// </summary>
	public static bool isSetArenaRecord;
}
