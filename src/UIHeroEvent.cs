/*
 * Shows a day-by-day hero event reward track. On enable it copies the current and next event IDs
 * and the attendance count from the user info. Refresh then lays out one list row per reward of
 * the current event and loads character portraits for the current and next events. todayIndex sets
 * which rows show as past, today or upcoming, and where the selection effect goes. Closing the
 * window opens the attendance check if its flag is set, and the static ShowDescription shows a
 * one-time lobby notice per user key early in the event.
 */
using UnityEngine;
using System;

public class UIHeroEvent : UIManager
{
    /// <summary>
    /// Event whose rewards fill the list and the imgCurrent portrait; it is reloaded from UserInfo
    /// on each enable.
    /// </summary>
    private uint eventID;
    /// <summary>
    /// Event shown only as the imgNext portrait, whose sprites are tinted black.
    /// </summary>
    private uint nextEventID;
    private GameObject eff_selection;
    /// <summary>
    /// Zero-based row of today's reward. It stays -1 until the first enable, and at -1 no row
    /// counts as today or past.
    /// </summary>
    private int todayIndex = -1;

    public override void Awake()
    {
        base.Awake();
        // Cached in Awake, which Unity runs before the first OnEnable, so Refresh can move the
        // effect.
        eff_selection = GetControlGameObject("Eff_Selection", gameObject);
    }

    void OnEnable()
    {
        eventID = (uint)Root.Instance.UserInfo.heroEventID;
        nextEventID = (uint)Root.Instance.UserInfo.nextHeroEventID;
        // Converts the count to a zero-based row: a count of 3 gives row 2, and a count of 0 gives
        // -1.
        todayIndex = Root.Instance.UserInfo.heroEventCount - 1;

        // Refresh reads eventID, nextEventID and todayIndex, so they are assigned first.
        Refresh();
        RefreshLabels();
    }

    void OnDisable()
    {
        // Chains to the attendance window whenever this one is disabled and the flag is set.
        if (Root.Instance.UserInfo.IsAttendanceCheck)
        {
            UIWindowManager.Instance.OnShowUIWindow("AttendanceCheck");
        }
    }

    void Refresh()
    {
        // db is null for an unknown ID, and then every list row is hidden below.
        DataHeroEvent db = DataHeroEvent.GetByID(eventID);

        GameObject go = GetControlGameObject("list");
        if (go != null)
        {
            // Rows are existing children of list. Row i shows reward i, and rows past the reward
            // count are hidden, so the prefab needs at least as many rows as the longest event.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Transform child = go.transform.GetChild(i);
                if (db != null && i < db.GetREWARD_TYPECount())
                {
                    child.gameObject.SetActive(true);

                    UILabel labelToday = GetControlComponent<UILabel>("labelToday", child.gameObject);
                    if (labelToday != null)
                    {
                        // Day labels are 1-based: row 0 reads as day 1.
                        labelToday.text = string.Format(Localization.instance.Get("UI_LABEL_HEROEVENT_DAY"), i + 1);
                    }

                    XSUIState state = GetControlComponent<XSUIState>("State", child.gameObject);
                    if (state != null)
                    {
                        // With todayIndex 2, rows 0 and 1 are PastDay, row 2 is ToDay and row 3
                        // onward is NextDay.
                        state.SetActive((i == todayIndex ? "ToDay" : (i <= todayIndex ? "PastDay" : "NextDay")));
                    }

                    if (i == todayIndex)
                    {
                        // The world position is copied from the row, then the local z is forced to
                        // -30, so the effect keeps a fixed depth whatever the row's z.
                        eff_selection.transform.position = child.position;
                        Vector3 pos = eff_selection.transform.localPosition;
                        pos.z = -30;
                        eff_selection.transform.localPosition = pos;
                    }

                    XSUIState stateReward = GetControlComponent<XSUIState>("RewardType", child.gameObject);
                    // The reward type picks the active child of RewardType. REWARD_VALUE holds an
                    // actor ID for characters, an equipment ID for equipment, and
                    // "materialID,count" for materials.
                    if (db.GetREWARD_TYPE(i) == (uint)DataHeroEvent.REWARD_TYPE.REWARD_CHARACTER)
                    {
                        if (stateReward != null)
                        {
                            stateReward.SetActive("CharacterFrameLow");
                        }
                        UICharacterFrameLow charFrame = stateReward.GetActive().GetComponent<UICharacterFrameLow>();

                        uint heroEvent = 0;
                        if (uint.TryParse(db.GetREWARD_VALUE(i), out heroEvent))
                        {
                            DataActor hero = DataActor.GetByID(heroEvent);
                            if (hero != null && charFrame != null)
                            {
                                UIManagerHelper.SetCharacterFrameLowByID(charFrame.gameObject, hero.GetID());
                            }
                        }
                    }
                    else if (db.GetREWARD_TYPE(i) == (uint)DataHeroEvent.REWARD_TYPE.REWARD_EQUIPMENT)
                    {
                        if (stateReward != null)
                        {
                            stateReward.SetActive("ItemFrame");
                        }
                        // Equipment rewards are always shown with a count of 1.
                        UIItemFrame itemFrame = stateReward.GetActive().GetComponent<UIItemFrame>();

                        uint heroEvent = 0;
                        if (uint.TryParse(db.GetREWARD_VALUE(i), out heroEvent))
                        {
                            DataEquipment equip = DataEquipment.GetByID(heroEvent);
                            if (equip != null && itemFrame != null)
                            {
                                UIManagerHelper.SetItemFrame(itemFrame.gameObject, equip.GetID(), 1);
                            }
                        }
                    }
                    else if (db.GetREWARD_TYPE(i) == (uint)DataHeroEvent.REWARD_TYPE.REWARD_MATERIAL)
                    {
                        if (stateReward != null)
                        {
                            stateReward.SetActive("ItemFrame");
                        }
                        UIItemFrame itemFrame = stateReward.GetActive().GetComponent<UIItemFrame>();

                        uint heroEvent = 0;
                        // For example, "1203,5" splits into material 1203 with count 5; the ID
                        // goes through TryParse and the count through int.Parse.
                        String[] itemInfo = db.GetREWARD_VALUE(i).Split(',');
                        if (uint.TryParse(itemInfo[0], out heroEvent))
                        {
                            DataMaterial mat = DataMaterial.GetByID(heroEvent);
                            if (mat != null && itemFrame != null)
                            {
                                UIManagerHelper.SetItemFrame(itemFrame.gameObject, mat.GetID(), int.Parse(itemInfo[1]));
                            }
                        }
                    }
                    else if (db.GetREWARD_TYPE(i) == (uint)DataHeroEvent.REWARD_TYPE.NONE)
                    {
                        if (stateReward != null)
                        {
                            stateReward.SetActive("None");
                        }
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        go = GetControlGameObject("Portrait");
        if (go != null)
        {
            // Index 0 is the current event and 1 the next. The three arrays are read in parallel,
            // so the current portrait keeps white sprites and the next is tinted black.
            string[] ctrlName = new string[2] { "imgCurrent", "imgNext" };
            uint[] event_id = new uint[2] { eventID, nextEventID };
            Color[] spritColor = new Color[2] { Color.white, Color.black };
            for (int i = 0; i < ctrlName.Length; i++)
            {
                GameObject img = GetControlGameObject(ctrlName[i], go);
                if (img != null)
                {
                    // Old portraits are removed first so that repeated Refresh calls do not stack
                    // them in the slot.
                    GameObjectHelper.DestroyAllChild(img);

                    // Only an event with a character reward gets a portrait; otherwise the slot's
                    // parent is hidden.
                    string enumID = GetLastActorEnumIDOfEvent(event_id[i]);

                    if (img.transform.parent != null)
                    {
                        img.transform.parent.gameObject.SetActive((!string.IsNullOrEmpty(enumID)));
                    }

                    if (!string.IsNullOrEmpty(enumID))
                    {
                        DataActor act = DataActor.GetByEnumID(enumID);
                        if (act != null)
                        {
                            // Only the current event's name is written; the next event gets no
                            // label.
                            if (ctrlName[i] == "imgCurrent")
                            {
                                UILabel labelName = GetControlComponent<UILabel>("labelCurrent", go);
                                if (labelName != null)
                                {
                                    labelName.text = act.GetNAME();
                                }
                            }

                            string resName = act.GetPORTRAIT_NAME();
                            if (!string.IsNullOrEmpty(resName))
                            {
                                // The loaded object is moved to the LobbyUI layer and parented
                                // under the slot with local position and scale reset, so it sits
                                // at the slot's origin.
                                GameObject p = ResourceHelper.Load("Prefab/UI/" + resName, true) as GameObject;
                                if (p != null)
                                {
                                    GameObjectHelper.ChangeLayersRecursively(p, "LobbyUI");
                                    p.transform.parent = img.transform;
                                    p.transform.localPosition = Vector3.zero;
                                    p.transform.localScale = Vector3.one;

                                    // Passing true also tints inactive sprites, so parts shown
                                    // later still get the color.
                                    foreach (UISprite sprite in p.GetComponentsInChildren<UISprite>(true))
                                    {
                                        sprite.color = spritColor[i];
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans every reward and keeps the last character reward whose value parses. With characters
    /// at rewards 2 and 6, the result comes from 6. An unknown event, or one with no character
    /// reward, gives an empty string.
    /// </summary>
    public static string GetLastActorEnumIDOfEvent(uint event_id)
    {
        string enumID = string.Empty;

        DataHeroEvent db = DataHeroEvent.GetByID(event_id);
        if (db != null)
        {
            for (int i = 0; i < db.GetREWARD_TYPECount(); i++)
            {
                if (db.GetREWARD_TYPE(i) == (uint)DataHeroEvent.REWARD_TYPE.REWARD_CHARACTER)
                {
                    uint actorId = 0;
                    if (uint.TryParse(db.GetREWARD_VALUE(i), out actorId))
                    {
                        enumID = DataActor.GetEnumIDByID(actorId);
                    }
                }
            }
        }

        return enumID;
    }

    /// <summary>
    /// Tests actor enum ID prefixes in order and returns the first matching portrait name; null,
    /// empty or unmatched IDs give an empty string.
    /// </summary>
    private string DataActor2PortraitName(string enumID)
    {
        if (!string.IsNullOrEmpty(enumID))
        {
            if (enumID.StartsWith("HUMAN_XIAKHAN"))
            {
                return "SiakanTop";
            }
            else if (enumID.StartsWith("ELF_BATHORY"))
            {
                return "BasoriTop";
            }
            else if (enumID.StartsWith("HUMAN_RACHEL"))
            {
                return "RachelTop";
            }
            else if (enumID.StartsWith("HUMAN_RERA"))
            {
                return "ReraTop";
            }
            else if (enumID.StartsWith("HUMAN_BARAKA"))
            {
                return "BarakaTop";
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Acts only while todayIndex is below 1, meaning heroEventCount is 0 or 1. It acts at most
    /// once per user key on this device, because shown keys are kept in PlayerPrefs joined by
    /// semicolons.
    /// </summary>
    public static void ShowDescription()
    {
        int todayIndex = Root.Instance.UserInfo.heroEventCount - 1;
        if (todayIndex < 1)
        {
            string keys = PlayerPrefs.GetString("TempHeroEvent", string.Empty);
            if (keys.Contains(Root.Instance.UserInfo.Key.ToString()) == false)
            {
                // For example, stored "101" plus key 202 becomes "101;202"; the separator is
                // skipped when nothing is stored yet.
                if (keys.Length > 0)
                    keys += ";";
                keys += Root.Instance.UserInfo.Key.ToString();
                // The key is saved before the lobby lookup, so the notice counts as shown even if
                // the lobby or the event data is missing.
                PlayerPrefs.SetString("TempHeroEvent", keys);

                UILobbyMain mainLobby = Root.Instance.GetUIManager("LobbyMain").GetComponent<UILobbyMain>();
                if (mainLobby != null)
                {
                    GameObject descObj = mainLobby.goTempHeroEvent;
                    descObj.SetActive(true);

                    DataHeroEvent db = DataHeroEvent.GetByID((uint)Root.Instance.UserInfo.heroEventID);
                    // Reads reward index 1, the day-2 row in Refresh, so the event needs more than
                    // one reward. The notice is filled in only when that reward is a character.
                    if (db != null && db.GetREWARD_TYPECount() > 1)
                    {
                        if (db.GetREWARD_TYPE(1) == (uint)DataHeroEvent.REWARD_TYPE.REWARD_CHARACTER)
                        {
                            uint actorId = 0;
                            if (uint.TryParse(db.GetREWARD_VALUE(1), out actorId))
                            {
                                DataActor hero = DataActor.GetByID(actorId);
                                if (hero != null)
                                {
                                    UICharacterFrameMid charFrame = mainLobby.GetControlComponent<UICharacterFrameMid>("Frame", descObj);
                                    if (charFrame != null)
                                    {
                                        charFrame.SetCharacterID((int)actorId);
                                    }

                                    UILabel labelDesc = mainLobby.GetControlComponent<UILabel>("labelDesc", descObj);
                                    if (labelDesc != null)
                                    {
                                        // Format arguments are the hero's grade enum name, then
                                        // its name.
                                        labelDesc.text = string.Format(
                                            Localization.instance.Get("UI_HERO_EVENT_SUB_DESC"), 
                                            ((EGrade)hero.GetGRADE()).ToString(), 
                                            hero.GetNAME());
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
