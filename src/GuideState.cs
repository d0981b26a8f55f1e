/*
 * Walks the player through one guide at a time as a series of steps. Awake sorts the guide list it
 * shares with UIGuide and starts the first entry. Each step coroutine moves the highlight effect
 * onto that step's target, taken from the active GuideLine. Clicks routed to OnClickNextStep
 * either advance the step or finish the guide. StopGuide clears the finished guide's preference
 * flag, removes it from the list and starts the new first entry, so guides run back to back until
 * that entry is Max.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//================================================
/// <summary>
/// FSM for Guide
/// </summary>
//================================================
public class GuideState : FSM<GuideState.eStep>
{
    /// <summary>
    /// Step values double as indexes into the active GuideLine's targets, so STEP1 maps to index 0
    /// and STEP7 to index 6.
    /// </summary>
    public enum eStep
    {
        STEP1 = 0,
        STEP2,
        STEP3,
        STEP4,
        STEP5,
        STEP6,
        STEP7,
        STOP,
    }

    /// <summary>
    /// Holds one child per guide, chosen by name: SetActive takes the guide enum's name, or "Max"
    /// to show none. GetActive returns the shown child, whose GuideLine supplies the targets.
    /// </summary>
    public XSUIState state;
    /// <summary>
    /// Max here means no guide is running.
    /// </summary>
    private UIGuide.eGuide currentGuide = UIGuide.eGuide.Max;
    private UIGuide uiGuide;

    public GameObject effect;

    private void Awake()
    {
        base.Awake();
        uiGuide = Root.Instance.CommonUIManager.GetGuide();

        // Sorting by numeric value makes index 0 the lowest remaining guide, which is the one
        // started here and after every StopGuide.
        uiGuide.currentGuideList = uiGuide.currentGuideList.OrderBy(x => (int)x).ToList();
        currentGuide = uiGuide.currentGuideList[0];

        if (currentGuide != UIGuide.eGuide.Max)
        {
            StartGuide();
        }
    }

    private void StartGuide()
    {
        // Nothing starts when UIGuide.ReCheckGuide returns false; the guide stays in the list and
        // currentGuide keeps its value.
        bool check = uiGuide.ReCheckGuide();
        if (check)
        {
            // Only enum values below 9 show a guide and run the FSM; any other value is logged and
            // skipped.
            if ((int)currentGuide < 9)
            {
                Debug.LogError(currentGuide.ToString() + " Guide Start");
                state.SetActive(currentGuide.ToString());
                StartFSM();
            }
            else
            {
                Debug.LogError("Non Guide!!!!!");
            }
        }
        else
        {
            Debug.LogError("Guide is modifier!!!!!");
        }
    }

    public void StopGuide()
    {
        EndFSM();

        if (currentGuide != UIGuide.eGuide.Max)
        {
            // Each branch clears the preference flag of the guide just finished. A guide with no
            // branch here clears no flag but is still removed from the list.
            if (currentGuide == UIGuide.eGuide.EquipEquipment)
            {
                SettingPrefs.Instance.EQUIP_EQUIPMENT_GUIDE = false;
            }
            else if (currentGuide == UIGuide.eGuide.EquipEnchant)
            {
                SettingPrefs.Instance.EQUIP_ENCHANT_GUIDE = false;
            }
            else if (currentGuide == UIGuide.eGuide.EquipUpgrade)
            {
                SettingPrefs.Instance.EQUIP_UPGRADE_GUIDE = false;
            }
            else if (currentGuide == UIGuide.eGuide.CharEnchant)
            {
                SettingPrefs.Instance.CHAR_ENCHANT_GUIDE = false;
            }
            else if (currentGuide == UIGuide.eGuide.CharUpgrade)
            {
                SettingPrefs.Instance.CHAR_UPGRADE_GUIDE = false;
            }
            else if (currentGuide == UIGuide.eGuide.CharSkillUp)
            {
                SettingPrefs.Instance.CHAR_SKILLUP_GUIDE = false;
            }
            else if (currentGuide == UIGuide.eGuide.CharLevelUp)
            {
                SettingPrefs.Instance.CHAR_LEVELUP_GUIDE = false;
            }
            else if (currentGuide == UIGuide.eGuide.NationSkillUp)
            {
                SettingPrefs.Instance.NATION_SKILLUP_GUIDE = false;
            }

            Debug.LogError(currentGuide.ToString() + " Guide Stop");
            // Removing before reading index 0 makes the next guide the new first entry; the chain
            // stops once that entry is Max.
            uiGuide.currentGuideList.Remove(currentGuide);

            effect.SetActive(false);

            currentGuide = uiGuide.currentGuideList[0];
            // Showing "Max" hides the finished guide's child; StartGuide then shows the next one,
            // if there is one.
            state.SetActive("Max");

            if (currentGuide != UIGuide.eGuide.Max)
            {
                StartGuide();
            }
        }
    }

    void NextStep()
    {
        Debug.LogError("NextStep!!!!");
        NextState();
    }

    private void SetTarget()
    {
        // The step's numeric value picks the target, so STEP3 asks GuideLine.GetTarget for index
        // 2.
        var step = CurrentState;
        Debug.LogError(currentGuide.ToString() + " Guide " + step.ToString());

        if (state.GetActive().GetComponent<GuideLine>() != null)
        {
            var target = state.GetActive().GetComponent<GuideLine>().GetTarget((int)step);

            if (target != null)
            {
                // Reparenting with zero local X and Y puts the effect on the target, at -100 on Z.
                // Without a GuideLine or a target, the effect stays where the last step left it.
                effect.transform.parent = target.transform;
                effect.transform.localPosition = new Vector3(0, 0, -100);
                effect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Each step coroutine places the effect once on entry, then yields one frame at a time while
    /// IsNotChangedState holds; STEP2 to STEP7 work the same way.
    /// </summary>
    IEnumerator OnState_STEP1()
    {
        SetTarget();
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_STEP2()
    {
        SetTarget();
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_STEP3()
    {
        SetTarget();
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_STEP4()
    {
        SetTarget();
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_STEP5()
    {
        SetTarget();
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_STEP6()
    {
        SetTarget();
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_STEP7()
    {
        SetTarget();
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Waits one frame, then calls StopGuide, which removes this guide and starts the next.
    /// </summary>
    IEnumerator OnState_STOP()
    {
        yield return null;
        StopGuide();
    }

    private void OnClickNextStep(GameObject go)
    {
        // Clicks are ignored while this object is named "Max".
        if (gameObject.name == "Max")
        {
            return;
        }

        var step = CurrentState;

        GuideLine guideLine = state.GetActive().GetComponent<GuideLine>();

        // With a StepTarget of length 3, an accepted click on STEP1 or STEP2 moves on one step.
        // Any click on STEP3 (index 2) stops the guide, whether or not GuideLine accepts it. A
        // rejected click on an earlier step does nothing.
        if (guideLine.AcceptGoNextStep((int)step, go) && (int)step < guideLine.StepTarget.Length - 1)
        {
            NextStep();
        }
        else if ((int)step >= guideLine.StepTarget.Length - 1)
        {
            StopGuide();
        }
    }

    private void OnClickResetStep(GameObject go)
    {
        if (gameObject.name == "Max")
        {
            return;
        }

        // Returns to the first step of the same guide; the guide list and the preference flags are
        // left as they are.
        ChangeState(eStep.STEP1, false);
    }

    private void OnClickResetGuide(GameObject go)
    {
        // Only the Dev_GF and Staging_GF server types allow this reset. It sets all eight guide
        // flags back to true and writes eight zero entries into RESET_GUIDE_CHECK, without
        // touching the running guide or the list.
        if (Root.Instance.buildSettings.serverType == BuildSettings.ServerType.Dev_GF ||
            Root.Instance.buildSettings.serverType == BuildSettings.ServerType.Staging_GF)
        {
            Debug.Log("Reset! Guide!!!!");
            SettingPrefs.Instance.EQUIP_EQUIPMENT_GUIDE = true;
            SettingPrefs.Instance.EQUIP_ENCHANT_GUIDE = true;
            SettingPrefs.Instance.EQUIP_UPGRADE_GUIDE = true;
            SettingPrefs.Instance.CHAR_ENCHANT_GUIDE = true;
            SettingPrefs.Instance.CHAR_UPGRADE_GUIDE = true;
            SettingPrefs.Instance.CHAR_SKILLUP_GUIDE = true;
            SettingPrefs.Instance.CHAR_LEVELUP_GUIDE = true;
            SettingPrefs.Instance.NATION_SKILLUP_GUIDE = true;
            SettingPrefs.Instance.RESET_GUIDE_CHECK = "0,0,0,0,0,0,0,0";

            Debug.Log("EQUIP_EQUIPMENT_GUIDE " + SettingPrefs.Instance.EQUIP_EQUIPMENT_GUIDE.ToString());
            Debug.Log("EQUIP_ENCHANT_GUIDE " + SettingPrefs.Instance.EQUIP_ENCHANT_GUIDE.ToString());
            Debug.Log("EQUIP_UPGRADE_GUIDE " + SettingPrefs.Instance.EQUIP_UPGRADE_GUIDE.ToString());
            Debug.Log("CHAR_ENCHANT_GUIDE " + SettingPrefs.Instance.CHAR_ENCHANT_GUIDE.ToString());
            Debug.Log("CHAR_UPGRADE_GUIDE " + SettingPrefs.Instance.CHAR_UPGRADE_GUIDE.ToString());
            Debug.Log("CHAR_SKILLUP_GUIDE " + SettingPrefs.Instance.CHAR_SKILLUP_GUIDE.ToString());
            Debug.Log("CHAR_LEVELUP_GUIDE " + SettingPrefs.Instance.CHAR_LEVELUP_GUIDE.ToString());
            Debug.Log("NATION_SKILLUP_GUIDE " + SettingPrefs.Instance.NATION_SKILLUP_GUIDE.ToString());
            Debug.Log("RESET_GUIDE_CHECK " + SettingPrefs.Instance.RESET_GUIDE_CHECK.ToString());
        }
    }
}
