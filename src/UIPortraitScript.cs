/*
 * Plays a dialogue script of portrait lines, one line per click. Set turns a script ID into a
 * localized list of lines, loads each speaker's portrait prefab once, and shows the first line.
 * Each later click shows the next line; when none is left, the object hides itself and reports the
 * end. A line reads "SIDE_Talker:text", where SIDE "R" uses slot 1 and any other value slot 0, and
 * the text may start with an emotion mark and contain a {sound} name. Game time stays frozen while
 * the object is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPortraitScript : MonoBehaviour
{
    /// <summary>
    /// Placement anchors with the same indices as currentPortrait; ApplyScript copies rotation and
    /// local position from them.
    /// </summary>
    public GameObject[] portraitTransform;

    /// <summary>
    /// Portrait shown in each of the two slots. When one speaks, ApplyScript switches the other
    /// slot's portrait to its Deactive state.
    /// </summary>
    public UICharacterPortrait[] currentPortrait = new UICharacterPortrait[2];
    public GameObject rootResource;
    public string scriptID;
    public UILabel labelName;
    public UILabel labelScript;
    public bool isTest;
    public GameObject bottomMenu;

    /// <summary>
    /// Portraits loaded so far. The list is not cleared by Set, so a speaker loaded once is reused
    /// by later scripts.
    /// </summary>
    protected List<UICharacterPortrait> listTalker = new List<UICharacterPortrait>();
    [HideInInspector]
    public List<string> scriptList = new List<string>();

    protected float nextScriptTime;
    protected int currentScriptIndex = 0;

    public delegate void ScriptEndEventFunction(string id);
    public ScriptEndEventFunction callbackScriptEnd = null;

    public delegate void ScriptClickEventFunction(int index);
    public ScriptClickEventFunction callbackClick = null;

    public class Script
    {
        public string state;
        public string contents;
        public bool isLeft;
        public EPortraitEmotion emotion;
    }

    /// <summary>
    /// Hides and forgets both slot portraits, then rebuilds scriptList. If there is no localized
    /// form, the object is hidden. A given layer is applied only to newly loaded portraits.
    /// </summary>
    public void Set(string scriptID, string layer = "")
    {
        for (int i = 0; i < currentPortrait.Length; ++i)
        {
            if (currentPortrait[i] != null)
            {
                currentPortrait[i].gameObject.SetActive(false);
                currentPortrait[i] = null;
            }
        }

        scriptList.Clear();

        string form = SetForm(scriptID);
        if (string.IsNullOrEmpty(form))
        {
            gameObject.SetActive(false);
            return;
        }

        string[] lines = form.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string line in lines)
        {
            // For example, "L_Hero:^Hi{v01}" splits into "L_Hero" and the text, and "L_Hero"
            // splits into side "L" and talker "Hero", which loads Prefab/UI/Portrait_Hero.
            string[] script = line.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            string[] position_talker = script[0].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

            // The lookup matches names that contain the talker, so a portrait already loaded under
            // a name containing it is reused.
            if (GetTalkerObject(position_talker[1]) == null)
            {
                string portraitName = "Portrait_" + position_talker[1];
                Debug.Log(portraitName);
                GameObject main = ResourceHelper.Load("Prefab/UI/" + portraitName, true) as GameObject;
                if (main != null)
                {
                    main.transform.parent = rootResource.transform;
                    main.transform.localPosition = Vector3.zero;
                    main.transform.localScale = Vector3.one;
                    main.transform.localRotation = Quaternion.identity;
                    main.name = portraitName;
                    main.SetActive(false);
                    listTalker.Add(main.GetComponent<UICharacterPortrait>());

                    if (!string.IsNullOrEmpty(layer))
                    {
                        GameObjectHelper.ChangeLayersRecursively(main, layer);
                    }
                }
            }
            scriptList.Add(line);
        }

        nextScriptTime = 0.0f;
        currentScriptIndex = 0;
        this.scriptID = scriptID;
        OnNextApplyScript();
    }

    /// <summary>
    /// For the ko language, the localized text is used as it is. Otherwise each line is rebuilt:
    /// tag, emotion mark and sound come from the Korean line, and the spoken text from the
    /// translation. Empty text or a mismatched line count hides the object and returns null.
    /// </summary>
    private string SetForm(string id)
    {
        if (Root.Instance.buildSettings.languageType == BuildSettings.LanguageType.ko)
        {
            return DatabaseHelper.OnLocalization(id);
        }

        string currnetLanguage = string.Empty;
        switch (Root.Instance.buildSettings.languageType)
        {
            // Every language other than ko reads the TWN column.
            default:
                currnetLanguage = DataLocalization.GetByEnumID(id).GetTWN();
                break;
        }
        if (string.IsNullOrEmpty(currnetLanguage))
        {
            gameObject.SetActive(false);
            return null;
        }

        string kor = DataLocalization.GetByEnumID(id).GetKOR();
        if (string.IsNullOrEmpty(kor))
        {
            gameObject.SetActive(false);
            return null;
        }

        string[] korLines = kor.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        string[] currentLanguage = currnetLanguage.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        if (korLines.Length != currentLanguage.Length)
        {
            Debug.LogError("Language Change Fail!!!!   Kor Lines != CurrnetLanguage Lines");
            gameObject.SetActive(false);
            return null;
        }

        string[] tag = new string[korLines.Length];
        string[] emotion = new string[korLines.Length];
        string[] sound = new string[korLines.Length];
        string[] script = new string[korLines.Length];

        for (int i = 0; i < korLines.Length; ++i)
        {
            string[] line = korLines[i].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

            tag[i] = line[0];
            // Only the first character is checked for an emotion mark.
            if (line[1][0] == '!' || line[1][0] == '$' || line[1][0] == '^' || line[1][0] == '*' || line[1][0] == '#')
            {
                emotion[i] = line[1][0].ToString();
            }
            else
            {
                emotion[i] = string.Empty;
            }

            // For example, "^Hi{v01}" gives sound "v01"; only the first pair of braces is read.
            if (line[1].Contains("{"))
            {
                int open = line[1].IndexOf('{');
                int close = line[1].IndexOf('}');

                sound[i] = line[1].Substring(open + 1, close - open - 1);
            }

            string[] tmpLine = currentLanguage[i].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            // Only the text after the translated line's first ':' is used. Its tag is ignored, so
            // Korean and translated lines are matched by position alone.
            script[i] = tmpLine[1];
        }

        string result = string.Empty;
        // For example, tag "L_Hero", mark "^", text "Hi" and sound "v01" give "L_Hero:^Hi{v01};".
        for (int i = 0; i < korLines.Length; ++i)
        {
            if (!string.IsNullOrEmpty(sound[i]))
            {
                result += tag[i] + ":" + emotion[i] + script[i] + "{" + sound[i] + "};";
            }
            else
            {
                result += tag[i] + ":" + emotion[i] + script[i] + ";";
            }
        }

        Debug.LogError(result);
        return result;
    }

    /// <summary>
    /// Shows one line: it places the speaker in its slot, sets the emotion, plays any sound, and
    /// fills the name and text labels. Text after a second ':' is dropped. A talker with no loaded
    /// portrait is logged and skipped.
    /// </summary>
    protected void ApplyScript(string script)
    {
        string[] tmp = script.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);

        string[] pos_talker = tmp[0].Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

        int index = 0;
        if (pos_talker[0].Trim() == "R")
        {
            index = 1;
        }

        UICharacterPortrait portrait = GetTalkerObject(pos_talker[1]);
        if (portrait == null)
        {
            Debug.LogError("Portrait not found : " + pos_talker[1]);
            return;
        }
        //현재 열린 초상화 닫기

        if (currentPortrait[index == 0 ? 1 : 0] != null)
        {
            currentPortrait[index == 0 ? 1 : 0].activeState.SetActive("Deactive");
        }

        Debug.Log(pos_talker[1]);
        // A different portrait already in this slot is hidden; the same portrait stays and is only
        // moved and reactivated.
        if (currentPortrait[index] != null &&
            !currentPortrait[index].gameObject.name.Equals(portrait.gameObject.name))
        {
            currentPortrait[index].gameObject.SetActive(false);
        }


        currentPortrait[index] = portrait;
        //열려는 초상화 속성들 바꿈
        portrait.transform.rotation = portraitTransform[index].transform.rotation;
        portrait.transform.localPosition = portraitTransform[index].transform.localPosition;
        portrait.gameObject.SetActive(true);
        portrait.activeState.SetActive("Active");

        EPortraitEmotion emotion = EPortraitEmotion.Normal;
        // With no mark, the emotion stays Normal and the first character is kept as text.
        switch (tmp[1][0])
        {
            case '!':
                emotion = EPortraitEmotion.Angry;
                break;
            case '$':
                emotion = EPortraitEmotion.Shout;
                break;
            case '^':
                emotion = EPortraitEmotion.Happy;
                break;
            case '*':
                emotion = EPortraitEmotion.Joy;
                break;
            case '#':
                emotion = EPortraitEmotion.Sad;
                break;
        }
        if (emotion != EPortraitEmotion.Normal)
        {
            tmp[1] = tmp[1].Remove(0, 1);
        }

        labelName.text = Localization.instance.Get(portrait.gameObject.name);

        // The {name} part plays Scenario/name.wav and is removed from the shown text; for example,
        // "Hi{v01}" shows "Hi".
        if (tmp[1].Contains("{"))
        {
            int open = tmp[1].IndexOf('{');
            int close = tmp[1].IndexOf('}');

            string file = tmp[1].Substring(open + 1, close - open - 1);

            StartCoroutine(GameHelper.PlayCharacterSound(gameObject, ECharacterSoundType.Custom, null, "Scenario/" + file + ".wav", 0.0f));
            tmp[1] = tmp[1].Remove(open, close - open + 1);
        }

        labelScript.text = tmp[1];
        portrait.SetEmotion(emotion);
    }

    public virtual void OnEnable()
    {
        // Freezes game time while the dialogue is open; OnDisable sets it back to 1.
        Time.timeScale = 0f;
        if (isTest == true)
        {
            Set(scriptID);
        }

        float ratio = SettingPrefs.Instance.BGMRatio;
        Messenger<SoundController.SoundType, float>.Broadcast("RefreshVolume", SoundController.SoundType.BGM, ratio);
    }

    void OnDisable()
    {
        Time.timeScale = 1f;
        Messenger<SoundController.SoundType, float>.Broadcast("RefreshVolume", SoundController.SoundType.BGM, SettingPrefs.Instance.BGMRatio);
    }

    /// <summary>
    /// Shows the line at currentScriptIndex and advances the index. It returns false once every
    /// line has been shown.
    /// </summary>
    public virtual bool OnNextApplyScript()
    {
        if (scriptList.Count <= currentScriptIndex)
        {
            return false;
        }

        ApplyScript(scriptList[currentScriptIndex]);
        ++currentScriptIndex;
        return true;
    }

    /// <summary>
    /// Returns the first loaded portrait whose object name contains name, or null.
    /// </summary>
    UICharacterPortrait GetTalkerObject(string name)
    {
        foreach (UICharacterPortrait go in listTalker)
        {
            if (go.gameObject.name.Contains(name))
            {
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// When no line is left, the object is hidden and callbackScriptEnd gets the script ID. Either
    /// way, callbackClick gets the number of lines shown so far, which equals the line count after
    /// the last one.
    /// </summary>
    void OnClickNextScript(GameObject go)
    {
        if (OnNextApplyScript() == false)
        {
            gameObject.SetActive(false);

            if (callbackScriptEnd != null)
            {
                callbackScriptEnd(scriptID);
            }
        }

        if (callbackClick != null)
        {
            callbackClick(currentScriptIndex);
        }
    }
}
