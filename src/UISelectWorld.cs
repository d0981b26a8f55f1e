/*
 * World map screen. Each active region entry in tableRegion shows Open or Close depending on
 * whether its region is explorable, and clicking an entry shows its emblem and name and highlights
 * it on the UIEarth globe. Entering a region requires an open entry, existing region data and room
 * in both inventories, then passes the region ID to the battle-area window. The globe is active
 * only while this window is at the top.
 */
using UnityEngine;
using System;
public class UISelectWorld : UIManager
{
    public UITable tableRegion;
    public UIEarth earth;
    public GameObject selectedRegionInfo;

    void Update() 
    {
        // The region table is repositioned every frame.
        tableRegion.Reposition(false);
    }

    void OnEnable() 
    {
        Refresh();

        // The selected-region panel stays hidden until a region entry is clicked.
        selectedRegionInfo.SetActive(false);
        Messenger<string>.Broadcast("PlaySound", "Unit", MessengerMode.DONT_REQUIRE_LISTENER); // temp
    }

    void OnDisable() 
    {
        Messenger<string>.Broadcast("StopSound", "Unit", MessengerMode.DONT_REQUIRE_LISTENER); // temp
    }

    void OnTopPosition() 
    {
        earth.gameObject.SetActive(true);
    }

    void OnBottomPosition() 
    {
        earth.gameObject.SetActive(false);
    }

    void Refresh() 
    {
        // temp 차단되어 있으면
        for (int i = 0; i < tableRegion.transform.childCount; ++i)
        {
            Transform tr = tableRegion.transform.GetChild(i);
            // Inactive entries and entries without an XSUIEnumIDItem keep whatever state they
            // already show.
            if (tr.gameObject.activeInHierarchy == false)
            {
                continue;
            }

            var item = tr.gameObject.GetComponent<XSUIEnumIDItem>();
            if (item == null)
                continue;

            XSUIState state = tr.GetComponentInChildren<XSUIState>();
            if (state != null)
            {
                // The entry's enumID is turned into a region ID. Unexplorable regions show
                // "Close", and OnEnterRegion later reads that state.
                state.SetActive(GameHelper.isExplorableRegion(DataRegion.GetIDByEnumID(item.enumID)) == false ? "Close" : "Open");
            }
        }
    }

    protected void SelectEarthRegion(string name)
    {
        selectedRegionInfo.SetActive(true);

        UISprite sprite = selectedRegionInfo.GetComponentInChildren<UISprite>();
        string spriteName = name;
        // Any name containing "SaintWest" uses that one sprite, "Arena" and "Special" share
        // "Emblem07", and every other name is used as the sprite name. The name also serves as the
        // localization key.
        if (name.Contains("SaintWest"))
            spriteName = "SaintWest";
		else if(name.Equals("Arena") || name.Equals("Special"))
			spriteName = "Emblem07";

        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();

        UILabel label = selectedRegionInfo.GetComponentInChildren<UILabel>();
        label.text = Localization.instance.Get(name);

        SetEarthState(name);
    }

    protected void SetEarthState(string name)
    {
        // "Water" leaves the globe idle; every other name marks that region as selected.
        if (name.Equals("Water") == false)
        {
            earth.SetState(UIEarth.STATE.Selected, name);
        }
        else
        {
            earth.SetState(UIEarth.STATE.Idle, name);
        }
    }

    // region : grid : item
    void OnClickSelectRegionTable(GameObject go)
    {
        // The clicked button is two levels below the region entry, and that entry's GameObject
        // name is the region name.
        SelectEarthRegion(go.transform.parent.parent.gameObject.name);
    }

    void OnEnterRegion(GameObject go)
    {
        XSUIEnumIDItem item = go.transform.parent.parent.GetComponent<XSUIEnumIDItem>();
        if (item == null || string.IsNullOrEmpty(item.enumID))
            return;

        XSUIState state = item.gameObject.GetComponentInChildren<XSUIState>();
        // Relies on the Open or Close state that Refresh set when the window was enabled.
        if (state.GetActive().name.Equals("Close"))
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_LOCK_REGION", "CONFIRM");
            return;
        }

        DataRegion region = DataRegion.GetByEnumID(item.enumID);
        if (region == null)
        {
            Debug.LogError("Not EXIST REGION ID : " + item.enumID);
            return;
        }

        // Both inventory checks run before the battle-area window opens, and each shows its own
        // message if full.
        if (Root.Instance.UserInfo.isEnoughCharacterInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CHARACTER_SLOT_IS_FULL", "CONFIRM");
            return;
        }

        if (Root.Instance.UserInfo.isEnoughItemInventory() == false)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ITEM_SLOT_IS_FULL", "CONFIRM");
            return;
        }

        // The battle-area window is looked up by type with an empty name; if none is found,
        // nothing happens.
        UISelectBattleArea ui = UIWindowManager.Instance.GetUIWindowComponent<UISelectBattleArea>(string.Empty);
        if (ui != null)
        {
            ui.SetBattleArea(region.GetID());

            ui.gameObject.SetActive(true);
        }
    }

    void OnClickBack(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
