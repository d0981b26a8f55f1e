using UnityEngine;

/// <summary>
/// The page of one dungeon before the ally choice: its name and description, the words of the
/// nation's guide under her portrait, and the picture of its battleground.
/// </summary>
public class UISelectDungeon : UIManager
{
	public XSUIState portrait;
	public UILabel labelName;
	public UILabel labelDesc;
	public UILabel labelScript;
	public UISprite spriteBackground;

	public uint selelectDungeonID = 0;

	public virtual bool SetDungeon(uint dungeonID)
	{
		DataDungeon data = DataDungeon.GetByID(dungeonID);
		if (data == null)
		{
			Debug.LogError("Not Exist Dungeon" + dungeonID);
			return false;
		}

		labelName.text = data.GetNAME();
		labelDesc.text = data.GetDESC();
		labelScript.text = Localization.instance.Get("UI_LABEL_DUNGEON_" + ((ENation)Root.Instance.UserInfo.SelectedNation).ToString());
		SpawnBackground(dungeonID);

		selelectDungeonID = dungeonID;
		return true;
	}

	/// <summary>
	/// Back from the battle, the page shows the dungeon just played again.
	/// </summary>
	void OnRestoreWindow(UIWindowManager.saveUIWindow w)
	{
		SetDungeon(GameDataManager.Instance.GetBattleInfo().ID);
	}

	protected void SpawnBackground(uint dungeonID)
	{
		spriteBackground.spriteName = GameHelper.GetDungeonSpriteNameByBattlePrefab(DataDungeon.GetByID(dungeonID).GetBATTLEGROUND_PREFAB_NAME());
	}
}
