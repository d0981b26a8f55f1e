using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The treasure island window ("TreasureIsland"): the treasure dungeon TreasureIslandInfo names and
/// the entries made today. Enter opens that dungeon in the dungeon window.
/// </summary>
public class UITreasureIsland : UIManager
{
	DataDungeon dungeon;

	void OnEnable()
	{
		Hashtable treasure = Root.Instance.UserInfo.TreasureIslandInfo.treasure;
		dungeon = DataDungeon.GetByID(Convert.ToUInt32(treasure["dungeonID"]));

		GetLabel("Name").text = dungeon.GetNAME();
		GetLabel("Desc").text = dungeon.GetDESC();
		GetLabel("EnterCount").text = treasure["enterCount"].ToString();
	}

	void OnClickEnter(GameObject go)
	{
		UISelectDungeonNew ui = UIWindowManager.Instance.GetUIWindowComponent<UISelectDungeonNew>();
		if (ui.SetDungeon(dungeon.GetBATTLEAREA_ID().GetID(), dungeon.GetID()))
		{
			ui.gameObject.SetActive(true);
		}
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
