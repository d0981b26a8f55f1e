using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shared steps of the UI screens. The page of a draggable panel is the cell of its grid at the
/// start of the view.
/// </summary>
public static class UIManagerHelper
{
	public static int GetDragPanelIndex(GameObject dragPanel)
	{
		return dragPanel.GetComponent<UIDraggablePanel>().GetStartIndex(true);
	}

	public static void SetDragPanelIndex(GameObject dragPanel, int index)
	{
		UIDraggablePanel panel = dragPanel.GetComponent<UIDraggablePanel>();
		Vector3 target = (panel.scale.x > 0f) ? GetCellOffset(dragPanel, -index, 0f) : GetCellOffset(dragPanel, 0f, index);
		panel.MoveRelative(target - (dragPanel.transform.localPosition - panel.originLocalPosition));
	}

	/// <summary>
	/// Moves the content by x cells to the right and y cells up over time seconds (at once for 0),
	/// e.g. x = 1 brings the previous page into view, then calls onFinished.
	/// </summary>
	public static IEnumerator ScrollDragPanel(GameObject dragPanel, float x, float y, float time, Action onFinished = null)
	{
		UIDraggablePanel panel = dragPanel.GetComponent<UIDraggablePanel>();
		Vector3 total = GetCellOffset(dragPanel, x, y);
		Vector3 moved = Vector3.zero;
		float elapsed = 0f;
		while (elapsed < time)
		{
			elapsed += Time.deltaTime;
			Vector3 step = total * Mathf.Clamp01(elapsed / time) - moved;
			panel.MoveRelative(step);
			moved += step;
			yield return null;
		}
		panel.MoveRelative(total - moved);

		// Ends as a drag does: a centring child (UICenterOnChild) settles on its cell.
		if (panel.onDragFinished != null)
		{
			panel.onDragFinished();
		}

		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// The share of the battle area's dungeons that the player has cleared, 0 to 1.
	/// </summary>
	public static float GetClearBattleAreaRate(uint battleAreaID)
	{
		return GetClearRate(dungeon => dungeon.GetBATTLEAREA_ID() != null && dungeon.GetBATTLEAREA_ID().GetID() == battleAreaID);
	}

	public static float GetClearRegionRate(uint regionID)
	{
		return GetClearRate(dungeon => dungeon.GetBATTLEAREA_ID() != null && dungeon.GetBATTLEAREA_ID().GetREGION_ID() != null &&
			dungeon.GetBATTLEAREA_ID().GetREGION_ID().GetID() == regionID);
	}

	static float GetClearRate(Predicate<DataDungeon> match)
	{
		int count = 0;
		int cleared = 0;
		foreach (DataDungeon dungeon in DataDungeon.GetDicDataDungeon().Values)
		{
			if (!match(dungeon))
				continue;

			++count;
			if (GameDataManager.Instance.clearedDungeonIDs.Contains(dungeon.GetID()))
			{
				++cleared;
			}
		}
		return (count > 0) ? (float)cleared / count : 0f;
	}

	static Vector3 GetCellOffset(GameObject dragPanel, float x, float y)
	{
		UIGrid grid = dragPanel.GetComponentInChildren<UIGrid>();
		Vector3 scale = grid.transform.localScale;
		return new Vector3(x * grid.cellWidth * scale.x, y * grid.cellHeight * scale.y, 0f);
	}

	/// <summary>
	/// Fills a character card from the player's character; an empty deck slot (null) clears it.
	/// </summary>
	public static void SetCharacterFrameLow(GameObject frame, CharInfo info, bool showInfo = false, bool isLeader = false, bool isBook = false)
	{
		UICharacterFrameLow low = frame.GetComponent<UICharacterFrameLow>();
		if (info == null)
			low.Reset();
		else
			low.Setup(info.ID, info.Level, info.LvEnchant, info.ultimate, info, showInfo);
	}

	public static void SetCharacterFrameLowByID(GameObject frame, uint id, bool showInfo = false, bool isBoss = false)
	{
		frame.GetComponent<UICharacterFrameLow>().Setup(id, 1, 0, 0, null, showInfo);
	}

	public static void SetCharacterFrameMid(GameObject frame, CharInfo info, bool showInfo, bool isLike)
	{
		frame.GetComponent<UICharacterFrameMid>().SetPlayerCharacterKey((int)info.ID, (int)info.Key, info.Level, info.LvEnchant, info.ultimate);
	}

	public static void SetItemFrame(GameObject frame, uint id, int count, bool showInfo = false)
	{
		frame.GetComponent<UIItemFrame>().Setup(id, count, UIItemFrame.EStateCurrent.Normal, showInfo);
	}
}
