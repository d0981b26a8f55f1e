using UnityEngine;

/// <summary>
/// The daily dungeon window ("DailyDungeon"): the dungeons of the battle areas open today, one item
/// each, named after the dungeon. An item's Enter opens it in the dungeon window.
/// </summary>
public class UIDailyDungeon : UIManager
{
	public XSUIList listDungeon;

	void OnEnable()
	{
		ELimitDays today = (ELimitDays)((int)TimeHelper.GetServerCurrentTime().DayOfWeek + 1);

		listDungeon.ClearItems();
		foreach (DataDungeon dungeon in GameHelper.GetDailyDungeons(today).Values)
		{
			GameObject item = listDungeon.AddItem(dungeon.GetID().ToString(), gameObject);
			GetLabel("Name", item).text = dungeon.GetNAME();
			GetLabel("Desc", item).text = dungeon.GetDESC();
		}
	}

	void OnClickEnter(GameObject go)
	{
		DataDungeon dungeon = DataDungeon.GetByID(uint.Parse(go.transform.parent.name));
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
