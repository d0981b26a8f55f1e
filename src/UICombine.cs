/*
 * Runs a character-combine screen as a state machine with three states: SELECT_MATERIAL,
 * RESULT_COMBINE and CLOSE. While the screen is enabled, it listens for inventory selections and
 * stores them as the material. The target character is read from uiUnit when SELECT_MATERIAL is
 * entered. Pressing combine runs a chain of checks, may ask for confirmation, then sends the
 * server request with any completion-check strings attached. The server callback updates gold,
 * makes the resulting character uiUnit's selection and decides combineSuccess from the grade
 * change. It then plays the result popup, which moves the machine to RESULT_COMBINE.
 */
using UnityEngine;
using System.Collections;

public class UICombine : FSM<UICombine.State>
{
    public UIUnit uiUnit;
    public UILabel labelDoCombine;
    public UILabel labelDesc1Value;
    public UILabel labelDesc2Value;

    public UICharacterFrameLow uiTargetCharacterFrame;
    public UICharacterFrameLow uiMaterialCharacterFrame;

    public UIResultPopup popupResult;

    public GameObject sequence;

    public enum State
    {
        SELECT_MATERIAL,
        RESULT_COMBINE,
        CLOSE
    }

    public CharInfo targetCharacterInfo = null;
    public CharInfo materialCharacterInfo = null;

    /// <summary>
    /// Written by the server callback and then read by ProcessCombine, so its value always comes
    /// from the latest combine response before the popup reads it.
    /// </summary>
    private bool combineSuccess = true;

    public override void Awake()
    {
        Debug.Log("UICombine::Awake() : " + (Listener != null ? Listener.name : "null"));
        base.Awake();
    }

    void OnEnable()
    {
        Debug.Log("UICombine::OnEnable()");
        // Subscribed here and removed in OnDisable, so inventory selections only change the
        // material while this screen is enabled.
        Messenger<CharInfo>.AddListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);

        Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);

        // The starting state is set before StartFSM, so the machine begins in SELECT_MATERIAL each
        // time the screen is enabled.
        ChangeState(State.SELECT_MATERIAL, false);

        StartFSM();
    }

    void OnDisable()
    {
        Debug.Log("UICombine::OnDisable()");
        Messenger<CharInfo>.RemoveListener("OnSelectedInventoryCharacter", OnSelectedInventoryCharacter);
        // Clearing both characters here means the next enable starts with no material and re-reads
        // the target from uiUnit.
        ResetCharacterInfo();

        Messenger<ECharacterListAlign>.Broadcast("OnRefreshInventoryList", SettingPrefs.Instance.CharacterListAlign, MessengerMode.DONT_REQUIRE_LISTENER);

        if (uiUnit != null)
        {
            uiUnit.ResetPosition();
        }
    }

    void OnSelectedInventoryCharacter(CharInfo charInfo)
    {
        Debug.Log("UICombine::OnSelectedInventoryCharacter()");

        // Picking the target itself as material clears the material instead. For example, with
        // target key 12, selecting key 12 sets the material to null, and the material frame is
        // reset.
        if (targetCharacterInfo != null && targetCharacterInfo.Key == charInfo.Key)
        {
            charInfo = null;
        }

        materialCharacterInfo = charInfo;
        RefreshAll();
    }

    /// <summary>
    /// Checks run in order: grade cap, deck membership, then enchant count. The first rule that
    /// fails shows its message box and returns false, so the user sees only one error.
    /// </summary>
    public static bool CanBeMaterialFirst(CharInfo charInfo)
    {
        // A character whose grade is at or above the server's maximum grade value is rejected as
        // material.
        uint reqGrade = NetworkManager.Instance.ServerProperty.GameExtraInfos<uint>("maxes", "characterGrade");

        if (charInfo.CharacterData.GetGRADE() >= reqGrade)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_COMBINE_GRADE", "CONFIRM");
            return false;
        }

        if (Root.Instance.UserInfo.IsSettingDeck(charInfo))
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_MATERIAL_INDECK", "CONFIRM");
            return false;
        }

        var reqEnchantCounts = NetworkManager.Instance.ServerProperty.GameExtraInfos<System.Collections.ArrayList>("maxes", "characterEnchantCountByGrade");
        // The required enchant count is taken from the server list at the index equal to the
        // character's grade. For example, at grade 2 the element at index 2 is parsed, and an
        // LvEnchant below it fails.
        var reqEnchantCount = int.Parse((reqEnchantCounts[(int)charInfo.CharacterData.GetGRADE()]).ToString());

        if (charInfo.LvEnchant < reqEnchantCount)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_COMBINE_MAX_ENCHANT_COUNT", "CONFIRM");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The shared checks run first, so their messages take precedence. Only then is the same-grade
    /// rule applied, and it is skipped when no target is set.
    /// </summary>
    public bool CanBeMaterialSecond(CharInfo charInfo)
    {
        if (!CanBeMaterialFirst(charInfo))
        {
            return false;
        }

        if (targetCharacterInfo != null && targetCharacterInfo.CharacterData.GetGRADE() != charInfo.CharacterData.GetGRADE())
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_COMBINE_SAME_GRADE", "CONFIRM");
            return false;
        }

        return true;
    }

    void ResetCharacterInfo()
    {
        targetCharacterInfo = null;
        materialCharacterInfo = null;
    }

    /// <summary>
    /// Returns 0 when there is no target. Otherwise it reads the combine price list at the index of
    /// the target's grade.
    /// </summary>
    int GetCostForCombine()
    {
        if (targetCharacterInfo == null)
            return 0;

        int grade = (int)targetCharacterInfo.CharacterData.GetGRADE();

        var costList = NetworkManager.Instance.ServerProperty.GameExtraInfos<System.Collections.ArrayList>("prices", "combineCharacterByGrade");

        return int.Parse((costList[grade]).ToString());
    }

    IEnumerator OnState_SELECT_MATERIAL()
    {
        // After a combine, the callback has already replaced uiUnit's selection with the new
        // character, so re-entering this state shows that character as the target.
        targetCharacterInfo = uiUnit.SelectedCharacterInfo;
        RefreshAll();

        // Keeps the state coroutine alive until some other call changes the state.
        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_RESULT_COMBINE()
    {
        // Both source characters were already removed from the user's list by the callback, so the
        // fields are cleared to match.
        ResetCharacterInfo();

        RefreshAll();

        // Tells UIUnit to switch to its combine-result state.
        Messenger<UIUnit.State>.Broadcast("OnChangeState", UIUnit.State.COMBINE_RESULT);

        while (IsNotChangedState)
        {
            yield return null;
        }
    }

    IEnumerator OnState_CLOSE()
    {
        Debug.Log("OnState_CLOSE ");
        // Deactivating the object runs OnDisable, which unsubscribes, resets both characters and
        // resets uiUnit's position. EndFSM is called one frame later.
        base.gameObject.SetActive(false);

        yield return null;

        EndFSM();
    }


    void RefreshAll()
    {
        RefreshCharacterFrames();
        RefreshLabels();
    }

    void RefreshCharacterFrames()
    {
        // The target frame is only updated when a target exists. The material frame is reset when
        // there is no material, so a cleared selection does not leave the old character visible.
        if (targetCharacterInfo != null)
        {
            UIManagerHelper.SetCharacterFrameLow(uiTargetCharacterFrame.gameObject, targetCharacterInfo);
        }

        if (materialCharacterInfo != null)
        {
            UIManagerHelper.SetCharacterFrameLow(uiMaterialCharacterFrame.gameObject, materialCharacterInfo);
        }
        else
        {
            uiMaterialCharacterFrame.Reset();
        }
    }

    void RefreshLabels()
    {
        int myGold = 0;
        // With no target, the cost is 0, and the button label shows 0.
        int costCombine = GetCostForCombine();

        labelDesc1Value.text = string.Format(Localization.Localize("UI_LABEL_COMBINE_DESC1"));
        labelDesc2Value.text = string.Format(Localization.Localize("UI_LABEL_COMBINE_DESC2"));
        labelDoCombine.text = costCombine.ToString();
    }

    //합성 처리.
    void Combine()
    {
        // Each non-empty completion string is appended after a ";" separator, and only when
        // something came before it. For example, "A", "" and "B" give "A;B". The result is then
        // passed through Distinct.
        string checkCompletion = CompletionHelper.checkCompletion(ECompletionType.CombineCharacter, "0", 1);

        string checkCompletionCollect1 = CompletionHelper.checkCompletion(ECompletionType.CollectCharacter, "0", 1);

        if (checkCompletionCollect1 != string.Empty)
        {
            if (checkCompletion != string.Empty)
            {
                checkCompletion += ";";
            }

            checkCompletion = checkCompletion + checkCompletionCollect1;
        }

        string checkCompletionCollect2 = CompletionHelper.checkCompletion(ECompletionType.CollectCharacterByGrade, ((uint)targetCharacterInfo.GetGrade() + 1).ToString(), 1);//강화된 캐릭터의 등급으로 퀘스트 체크.

        if (checkCompletionCollect2 != string.Empty)
        {
            if (checkCompletion != string.Empty)
            {
                checkCompletion += ";";
            }

            checkCompletion = checkCompletion + checkCompletionCollect2;
        }

        // The payload is only added when at least one check string is non-empty, and it is added
        // before Call sends the request.
        if (checkCompletion != string.Empty)
        {
            checkCompletion = CompletionHelper.Distinct(checkCompletion);
            NetworkManager.Instance.AddPayload("checkCompletions", checkCompletion);
        }

        // The reply is handled by OnNetworkCallback_CombineCharacter.
        NetworkManager.Instance.Call(OnNetworkCallback_CombineCharacter, "CharacterService.combineCharacter", targetCharacterInfo.Key, materialCharacterInfo.Key);
    }

    //합성.
    void OnClickCombine(GameObject obj)
    {
        // Checks run in order: material chosen, enough gold, neither character liked, then an
        // optional confirmation.
        if(materialCharacterInfo == null)
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ERROR_SELECT_MATERIAL", "CONFIRM");
            return;
        }

        if (Root.Instance.UserInfo.Gold < GetCostForCombine())
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_NOTENOUGH_GOLD", "CONFIRM");
            return;
        }

        if (GameDataManager.Instance.IsLike(targetCharacterInfo.Key) || GameDataManager.Instance.IsLike(materialCharacterInfo.Key))
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_CANT_COMBINE_LIKED", "CONFIRM");
            return;
        }

        // If either character matches any of these grade or scenario conditions, a NO/YES box with
        // both names is shown first. Otherwise the combine is sent at once.
        if (targetCharacterInfo.CharacterData.GetGRADE() >= 4 ||
            targetCharacterInfo.CharacterData.GetSCENARIO() == 1 ||
            targetCharacterInfo.CharacterData.GetSCENARIO() == 2 ||
            targetCharacterInfo.CharacterData.GetSCENARIO() == 4 ||

            materialCharacterInfo.CharacterData.GetGRADE() >= 4 ||
            materialCharacterInfo.CharacterData.GetSCENARIO() == 1 ||
            materialCharacterInfo.CharacterData.GetSCENARIO() == 2 ||
            materialCharacterInfo.CharacterData.GetSCENARIO() == 4)
        {
            string n = string.Format("{0}\n\n[ff2500]{1} + {2}[-]", Localization.instance.Get("MSG_COMBINE"), targetCharacterInfo.Name, materialCharacterInfo.Name);
            MessageBoxHelper.ShowMessageBox_TwoButton(Localization.instance.Get("ALERT"), n, Localization.instance.Get("NO"), Localization.instance.Get("YES"),
                                          new MessageBox.buttonDelegate(OnMessageBoxCallback_Combine));
        }
        else
        {
            Combine();
        }
    }

    public void OnMessageBoxCallback_Combine(int buttonIndex, string data)
    {
        // Only button index 1 proceeds with the combine; any other index does nothing.
        if (buttonIndex == 1)
        {
            Combine();
        }
    }

    //뒤로.
    void OnClickBack()
    {
        // The CLOSE state deactivates this object and ends the machine.
        ChangeState(State.CLOSE, false);
    }

    IEnumerator ProcessCombine()
    {
        sequence.SetActive(true);

        popupResult.combineSuccess = combineSuccess;

        // The popup is keyed by the new character, because the callback stored it in uiUnit before
        // starting this coroutine.
        yield return StartCoroutine(popupResult.SetResultPopup(3.5f, uiUnit.SelectedCharacterInfo.Key, UIResultPopup.EType.Combine, combineSuccess));

        sequence.SetActive(false);

        // The state only changes after the popup coroutine has finished.
        ChangeState(State.RESULT_COMBINE, false);
    }

    //합성 처리 후 효과 등 처리.
    void OnNetworkCallback_CombineCharacter(System.Collections.Hashtable data)
    {
        // The boxed server numbers are unboxed as long before being narrowed, because unboxing a
        // boxed long directly to int or uint would throw.
        Root.Instance.UserInfo.Gold = (int)(long)data["gold"];
        uint combineID = (uint)(long)data["combineCharacterID"];
        uint combineKey = (uint)(long)data["combineCharacterKey"];

        // The new character becomes uiUnit's selection, which is used by the result popup and by
        // the next SELECT_MATERIAL entry.
        uiUnit.SelectedCharacterInfo = Root.Instance.UserInfo.AddNewCharInfo(combineKey, combineID);

        EGrade combineGrade = uiUnit.SelectedCharacterInfo.GetGrade();
        EGrade baseGrade = targetCharacterInfo.GetGrade();

        // A combine counts as a success only when the grade changed. For example, a grade-2 target
        // that yields a grade-3 character is a success, while a grade-2 result is a failure. The
        // target's grade is read before its removal and before RESULT_COMBINE clears the field.
        if (combineGrade != baseGrade)
        {
            combineSuccess = true;
        }
        else
        {
            combineSuccess = false;
        }

        //재료로 쓰인 캐릭터 제거.
        Root.Instance.UserInfo.RemoveCharInfo(targetCharacterInfo);
        Root.Instance.UserInfo.RemoveCharInfo(materialCharacterInfo);

        Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

        // The coroutine is started by name.
        StartCoroutine("ProcessCombine");

    }
}
