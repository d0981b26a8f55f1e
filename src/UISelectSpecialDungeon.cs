/*
 * Special-dungeon version of UISelectDungeon. SetDungeon fills the name, description and
 * nation-specific script labels from the dungeon data and spawns the background, and the enter
 * button opens the ally selection window for the stored dungeon ID.
 */
using UnityEngine;

public class UISelectSpecialDungeon : UISelectDungeon
{
    void OnEnable()
    {
        portrait.SetActive(((ENation)Root.Instance.UserInfo.SelectedNation).ToString());
    }

    public override bool SetDungeon(uint dungeonID)
    {
        DataDungeon data = DataDungeon.GetByID(dungeonID);
        if (data == null)
        {
            Debug.LogError("Not Exist SPDungeon" + dungeonID);
            return false;
        }

        labelName.text = data.GetNAME();
		labelDesc.text = data.GetDESC();
        // Dungeon type 6 uses the UI_LABEL_ITEMDUNGEON_ key and every other type uses
        // UI_LABEL_DUNGEON_, both ending with the selected nation's enum name.
        if (data.GetTYPE() == 6)
        {
            labelScript.text = Localization.instance.Get("UI_LABEL_ITEMDUNGEON_"+((ENation)Root.Instance.UserInfo.SelectedNation).ToString());
        } else {
		    labelScript.text = Localization.instance.Get("UI_LABEL_DUNGEON_"+((ENation)Root.Instance.UserInfo.SelectedNation).ToString());
	    }

        SpawnBackground(dungeonID);

        // The ID is stored only after the data is found, so a failed call keeps the previous
        // selection.
        selelectDungeonID = dungeonID;
        return true;
    }

    void OnClickEnter(GameObject go)
	{
		var selectAlly = UIWindowManager.Instance.OnShowUIWindow("SelectAlly", true);
		selectAlly.GetComponent<UISelectAlly>().Set(selelectDungeonID);
    }
}
