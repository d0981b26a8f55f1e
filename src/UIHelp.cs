/*
 * Backs a help button. On click it opens the UIScriptPortrait window and passes it the
 * localization key that matches helpState, so one component serves every help topic through its
 * inspector setting. If the state is None, or any value without a case, it logs an error and hides
 * the window it has just opened.
 */
using UnityEngine;

public class UIHelp : MonoBehaviour
{
    /// <summary>
    /// Each topic value maps to exactly one HELP_ key in OnClickHelp. A new value needs a matching
    /// case there, or it falls into the default branch and the help window is hidden.
    /// </summary>
    public enum eState
    {
        /// <summary>
        /// Unity stores enum fields by their integer value, so inserting or reordering members
        /// shifts the topic on existing prefabs; new topics belong at the end. None has no case in
        /// OnClickHelp, so a component left at this value reaches the error branch.
        /// </summary>
        None = 0,
        CharEnchant,
        CharUpgrade,
        CharCombine,
        CharSuperEnchant,
        ItemEnchant,
        ItemUpgrade,
        ItemUseAndSell,
        SkillUp,
        NationSkillUp,
        Mission,
        Ally,
        NomalDungeon,
        TreasureIsland,
        Arena,
        DailyDungeon,
        Raid,
        Guild,
        SiegeWarfare,
        Tournament,
        Ultimate,
        Facebook,
        Relationship,
    }

    /// <summary>
    /// Gives inspector labels for the topics in enum order, starting from CharEnchant.
    /// </summary>
    [Tooltip("캐릭강화, 캐릭진화, 캐릭합성, 캐릭궁강, 아이템강화, 아이템진화, 아이템사용및판매, 스킬강화, 특성스킬, 미션, 동맹, 일반던전, 보물섬, 아레나, 요일던전, 레이드, 길드, 공성전, 토너먼트, 초월, Facebook, 인연효과")]
    public eState helpState;

    /// <summary>
    /// The topic comes only from helpState, not from the go argument.
    /// </summary>
    void OnClickHelp(GameObject go)
    {
        // The window is opened before the switch, which is why the default branch has to
        // deactivate it again.
        GameObject portrait = UIWindowManager.Instance.OnShowUIWindow("UIScriptPortrait").gameObject;

        switch (helpState)
        {
            case eState.CharEnchant:
                // Every case passes true as the second argument of Set and differs only in the
                // key.
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_CHAR_ENCHANT", true);
                break;
            case eState.CharUpgrade:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_CHAR_UPGRADE", true);
                break;
            case eState.CharCombine:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_CHAR_COMBINE", true);
                break;
            case eState.CharSuperEnchant:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_CHAR_SUPERENCHANT", true);
                break;
            case eState.ItemEnchant:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_ITEM_ENCHANT", true);
                break;
            case eState.ItemUpgrade:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_ITEM_UPGRADE", true);
                break;
            case eState.ItemUseAndSell:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_ITEM_USEANDSELL", true);
                break;
            case eState.SkillUp:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_SKILLUP", true);
                break;
            case eState.NationSkillUp:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_NATION_SKILLUP", true);
                break;
            case eState.Mission:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_MISSION", true);
                break;
            case eState.Ally:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_ALLY", true);
                break;
            case eState.NomalDungeon:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_NORMAL_DUNGEON", true);
                break;
            case eState.TreasureIsland:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_TREASURE_ISLAND", true);
                break;
            case eState.Arena:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_ARENA", true);
                break;
            case eState.DailyDungeon:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_DAILY_DUNGEON", true);
                break;
            case eState.Raid:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_RAID", true);
                break;
            case eState.Guild:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_GUILD", true);
                break;
            case eState.SiegeWarfare:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_SIEGE_WARFARE", true);
                break;
            case eState.Tournament:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_TOURNAMENT", true);
                break;
            case eState.Ultimate:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_ULTIMATE", true);
                break;
            case eState.Facebook:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_FACEBOOK", true);
                break;
            case eState.Relationship:
                portrait.GetComponent<UIScriptPortrait>().Set("HELP_RELATIONSHIP", true);
                break;
            default:
                // Reached for None or any value lacking a case; the window opened above is
                // deactivated so it does not stay open without a help key.
                Debug.LogError("Error : Please Select HelpState!!!!");
                portrait.SetActive(false);
                break;
        }
    }
}
