/*
 * Shows the player's unfinished serve-quest completions in a draggable inventory panel and sends a
 * click on an entry to the dungeon it names. While enabled it listens for the "RefreshServeQuest"
 * message. Each refresh keeps the completions whose count is below the required count, then sizes
 * the panel by that list. The panel calls RefreshServeQuestList for each line to fill its slots.
 * The click handler reads the quest id back from the slot name set during filling.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIServeQuest : UIManager
{
    public XSUIDraggablePanelInventory panel;
    /// <summary>
    /// Rebuilt by RefreshServeQuest and read by index in RefreshServeQuestList, so the panel's slot
    /// count and this list stay in step.
    /// </summary>
    private List<CompletionInfo> listServeQuset = new List<CompletionInfo>();

    public UIServeQuest()
    {
    }

    private void OnEnable()
    {
        Messenger.AddListener("RefreshServeQuest", new Callback(RefreshServeQuest));
        // Refreshes at once so the panel is filled on enable without waiting for a message.
        RefreshServeQuest();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("RefreshServeQuest", new Callback(RefreshServeQuest));
    }

    public int GetServeQuestCount()
    {
        // Uses the same filter as RefreshServeQuest but does not touch the panel. It returns 0
        // when the category has no completions.
        var result = 0;
        var dataEschObj = Root.Instance.UserInfo.GetCompletionByCategory((int) ECompletionCategory.SERVE_QUEST);

        if (null != dataEschObj)
            foreach (var completion in dataEschObj)
                if (completion.count < completion.dataCompletion.GetCOUNT())
                    result++;

        return result;
    }

    private void RefreshServeQuest()
    {
        var tempList = Root.Instance.UserInfo.GetCompletionByCategory((int) ECompletionCategory.SERVE_QUEST);

        listServeQuset.Clear();
        if (null != tempList)
            foreach (var completion in tempList)
                if (completion.count < completion.dataCompletion.GetCOUNT())
                    listServeQuset.Add(completion);

        panel.BuildInventory(listServeQuset.Count, RefreshServeQuestList, gameObject, null, null, 0);
    }

    private void RefreshServeQuestList(XSUIDraggablePanelInventory.Line line)
    {
        for (var i = 0; i < line.go.Length; i++)
        {
            var index = line.idx * line.go.Length + i;

            if (index < listServeQuset.Count)
            {
                // Stores the completion id in the object's name so OnClickGoQuest can parse it
                // back.
                line.go[i].name = listServeQuset[index].id.ToString();
                line.go[i].SetActive(true);

                var labName = GetControlComponent<UILabel>("labelTitle", line.go[i]);
                if (null != labName)
                    labName.text = listServeQuset[index].dataCompletion.GetNAME();

                var labDesc = GetControlComponent<UILabel>("labelDesc", line.go[i]);
                if (null != labDesc)
                    labDesc.text = listServeQuset[index].dataCompletion.GetDESC();

                var labCount = GetControlComponent<UILabel>("labelCount", line.go[i]);
                if (null != labCount)
                    labCount.text = string.Format("{0}/{1}", listServeQuset[index].count,
                        listServeQuset[index].dataCompletion.GetCOUNT());
            }
            else
            {
                // Hides slots on the last line that fall past the end of the list.
                line.go[i].SetActive(false);
            }
        }
    }

    private void OnClickGoQuest(GameObject go)
    {
        uint id = 0;
        // The id comes from the clicked object's grandparent's name. A name that is not a number,
        // or an id of 0, is rejected.
        var parse = uint.TryParse(go.transform.parent.parent.name, out id);
        if (!parse || id == 0)
        {
            Debug.LogError("OnClickGoQuest IDCheckError!!! " + id);
            return;
        }

        var dataEschObj = DataCompletion.GetByID(id);

        if (dataEschObj.GetCATEGORY() != (int) ECompletionCategory.SERVE_QUEST)
        {
            Debug.LogError("OnClickGoQuest Category is not Quest! " + (ECompletionCategory) dataEschObj.GetCATEGORY());
            return;
        }

        if (dataEschObj.GetTYPE() == (int) ECompletionType.DUNGEON)
        {
            // For dungeon-type quests the condition string is parsed as a dungeon id.
            var dungeonDatum = DataDungeon.GetByID(uint.Parse(dataEschObj.GetCONDITION()));
            var selectDungeonNew = UIWindowManager.Instance.GetUIWindowComponent<UISelectDungeonNew>(string.Empty);

            // The dungeon window is shown only when SetDungeon returns true.
            if (selectDungeonNew.SetDungeon(dungeonDatum.GetBATTLEAREA_ID().GetID(), dungeonDatum.GetID(), true))
                selectDungeonNew.gameObject.SetActive(true);
        }
    }
}
