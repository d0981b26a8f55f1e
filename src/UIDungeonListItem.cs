using UnityEngine;

/// <summary>
/// One dungeon of a list; its button sends OnEnterDungeon with this object.
/// </summary>
public class UIDungeonListItem : MonoBehaviour
{
	public string enumID;
}
