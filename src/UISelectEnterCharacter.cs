/*
 * Lists the user's characters of level 40 or higher and lets the player add one to a party of the
 * tournament's offense or defense deck. OnEnable caches the tournament info and subscribes to
 * three Messenger events, and OnDisable removes them. Set chooses the deck and party index and
 * rebuilds the list. Each list item is named after its character key, and a click handler parses
 * that name back to find the character. After a successful add, the list is rebuilt and two events
 * tell other views that the deck changed.
 */
using UnityEngine;

public class UISelectEnterCharacter : MonoBehaviour
{
    /// <summary>
    /// OffecseDeck makes GetCurrentPartyInfos use offensePartyInfos. Every other value uses the
    /// defense parties.
    /// </summary>
    public enum PopupType { OffecseDeck, DefenceDeck }

    public XSUIList listInventory;
    public PopupType popupType = PopupType.DefenceDeck;
    /// <summary>
    /// Index into the current deck's party array that clicks add to. OnClickSelectCharacter does
    /// nothing while it is negative.
    /// </summary>
    protected int selectedPartyIndex;
    protected TournamentInfo myTournamentInfo;

    void OnEnable()
    {
        // Fetched again on every enable. GetCurrentPartyInfos reads both deck arrays from this
        // cached object.
        myTournamentInfo = GameDataManager.Instance.GetTouramentInfo();

        Messenger.AddListener("OnRefreshSelectEnterCharacter", OnRefresh);
        Messenger<int>.AddListener("OnSelectPartyIndex", OnSelectPartyIndex);
        Messenger<uint>.AddListener("RefreshTargetOnly", RefreshTargetOnly);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnRefreshSelectEnterCharacter", OnRefresh);
        Messenger<int>.RemoveListener("OnSelectPartyIndex", OnSelectPartyIndex);
        Messenger<uint>.RemoveListener("RefreshTargetOnly", RefreshTargetOnly);
    }

    void OnSelectPartyIndex(int index)
    {
        this.selectedPartyIndex = index;
    }

    private void OnRefresh()
    {
        // The list is rebuilt from scratch on each refresh, so items for characters that no longer
        // qualify disappear.
        listInventory.ClearItems();
        // 유저 캐릭터 목록 가져오기
        System.Collections.Generic.List<CharInfo> list = Root.Instance.UserInfo.characterListRef;
        for (int i = 0; i < list.Count; ++i)
        {
            CharInfo character = list[i];
            // Null entries and characters below level 40 are skipped. For example, a level 39
            // character never gets an item.
            if (character == null || character.Level < 40)
                continue;

            // The item's name is the character key written as a decimal string. RefreshTargetOnly
            // finds items by that name, and OnClickSelectCharacter turns it back into a key with
            // int.Parse.
            var item = listInventory.AddItem(character.Key.ToString(), null);
            item.SetActive(true);

            UICharacterFrameLow frame = item.GetComponentInChildren<UICharacterFrameLow>();
            frame.Setup(character.ID, character.Level, character.LvEnchant, character.ultimate);

            XSUIState state = item.transform.Search("State").GetComponent<XSUIState>();
            // The State child shows "None" or "Party" plus the one-based party index. For example,
            // partyIndex 0 gives "Party1".
            var info = GetExistPartyInfo((int)character.Key);
            if (info == null)
                state.SetActive("None");
            else
                state.SetActive("Party" + (info.partyIndex + 1));

        }

        listInventory.OnReposition();
    }

    /// <summary>
    /// Redraws one item, found by its key-based name, with the same frame and State logic as
    /// OnRefresh. It does nothing if there is no such item or no character for the key.
    /// </summary>
    void RefreshTargetOnly(uint key)
    {
        GameObject gameObject = listInventory.GetItemByName(key.ToString());
        if (gameObject != null)
        {
            CharInfo character = Root.Instance.UserInfo.GetCharInfoByKey(key);
            if (character != null)
            {
                UICharacterFrameLow frame = gameObject.GetComponentInChildren<UICharacterFrameLow>();
                frame.Setup(character.ID, character.Level, character.LvEnchant, character.ultimate);

                XSUIState state = gameObject.transform.Search("State").GetComponent<XSUIState>();
                var info = GetExistPartyInfo((int)character.Key);
                if (info == null)
                    state.SetActive("None");
                else
                    state.SetActive("Party" + (info.partyIndex + 1));
            }
        }
    }

    /// <summary>
    /// Returns the first party in the current deck that has a character with this key in any of its
    /// slots 0 to 4. It returns null if the user has no character with the key or no party holds
    /// it.
    /// </summary>
    TournamentInfo.PartyInfo GetExistPartyInfo(int key)
    {
        CharInfo exist = Root.Instance.UserInfo.GetCharInfoByKey((uint)key);
        if (exist == null)
            return null;

        TournamentInfo.PartyInfo[] info = GetCurrentPartyInfos();
        for (int i = 0; i < info.Length; i++)
        {
            // Five slots are scanned per party, which matches the five-member limit checked in
            // OnClickSelectCharacter.
            for (int j = 0; j < 5; j++)
            {
                CharInfo charInfo = info[i].GetCharInfo(j);
                if (charInfo == null)
                    continue;

                if (charInfo.Key == key)
                    return info[i];
            }
        }

        return null;
    }

    TournamentInfo.PartyInfo[] GetCurrentPartyInfos()
    {
        TournamentInfo.PartyInfo[] info = myTournamentInfo.defensePartyInfos;
        if (popupType == PopupType.OffecseDeck)
            info = myTournamentInfo.offensePartyInfos;
        return info;
    }



    /// <summary>
    /// Asks each party of the current deck through PartyInfo.IsExistCharInfo and returns true at
    /// the first match.
    /// </summary>
    bool IsExistCharInfoInParty(CharInfo charInfo)
    {
        TournamentInfo.PartyInfo[] info = GetCurrentPartyInfos();
        foreach (TournamentInfo.PartyInfo tPartyInfo in info)
        {
            if (tPartyInfo.IsExistCharInfo(charInfo))
                return true;
        }

        return false;
    }

    void OnClickSelectCharacter(GameObject go)
    {
        if (selectedPartyIndex < 0)
            return;

        Debug.LogError("OnClickSelectCharacter : " + go.transform.parent.gameObject.name);
        // The clicked object's parent is the list item, whose name holds the character key set in
        // OnRefresh.
        int key = int.Parse(go.transform.parent.gameObject.name);
        CharInfo charInfo = Root.Instance.UserInfo.GetCharInfoByKey((uint)key);

        TournamentInfo.PartyInfo[] info = GetCurrentPartyInfos();

        // A party that already has five or more characters refuses the add with a "deck full"
        // message.
        if (info[selectedPartyIndex].GetCharCount() >= 5)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_TREASUREDECK_FULL", "CONFIRM");
            return;
        }

        // Both this key-based search and the IsExistCharInfo check below show the same "already in
        // a party" message and stop.
        if (GetExistPartyInfo((int)charInfo.Key) != null)
        {
            Debug.LogError("!1111");
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_TREASUREDECK_ALREADYPARTY", "CONFIRM");
            return;
        }

        if (IsExistCharInfoInParty(charInfo))
        {
            Debug.LogError("!2222");
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_TREASUREDECK_ALREADYPARTY", "CONFIRM");
            return;
        }

        // If AddCharInfo returns false, the method stops silently: no message, no refresh and no
        // broadcast.
        if (info[selectedPartyIndex].AddCharInfo(charInfo) == false)
            return;

        // The clicked item's State is set at once, then OnRefresh rebuilds every item from the
        // updated deck anyway.
        XSUIState state = go.transform.parent.Search("State").GetComponent<XSUIState>();
        state.SetActive("Party" + (selectedPartyIndex + 1));

        OnRefresh();

        Messenger.Broadcast("OnChangedDeckInfo", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("RefreshPartyInfo", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Entry point for opening the popup: it stores which deck and party receive additions, then
    /// rebuilds the list.
    /// </summary>
    public void Set(PopupType popupType, int selectedPartyIndex)
    {
        this.selectedPartyIndex = selectedPartyIndex;
        this.popupType = popupType;
        OnRefresh();
    }
}
