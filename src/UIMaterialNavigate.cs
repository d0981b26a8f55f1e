using UnityEngine;

/// <summary>
/// Guides the player from a material to a dungeon where it drops.
/// </summary>
public class UIMaterialNavigate : MonoBehaviour
{
	/// <summary>
	/// The dungeon the player was guided to, 0 for none.
	/// </summary>
	public static uint navigatedDungeonID;
}
