/*
 * Creates a new user from the entered nickname. Confirm validates the trimmed nickname and checks
 * that every character exists in the label's bitmap font. It then shows a loading UI and sends
 * "UserService.createUser" with the nickname, the nation chosen in the SelectCharacter window, the
 * localized profile text, language, device model and three device signatures. The reply goes to
 * Intro.OnNetworkCallback_LoginUser. While enabled, an "OnReadyState" message hides the loading
 * UI, clears the BGM and changes to the prologue battle scene.
 */
using UnityEngine;

public class UICreateNickname : UIManager
{
    public UILabel labelNickName;

    void Awake()
    {
        base.Awake();
    }

    void RefreshLabels()
    {
        base.RefreshLabels();
    }

    void OnEnable()
    {
        Messenger.AddListener("OnReadyState", OnReadyState);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnReadyState", OnReadyState);
    }

    #region Event
    void OnReadyState()
    {
		Root.Instance.CommonUIManager.HideServerLoading();
        Messenger.Broadcast("ClearBGM", MessengerMode.DONT_REQUIRE_LISTENER);
        SceneManager.Instance.ChangeScene("03.PrologueBattle", false);
    }
    #endregion

    #region Click

    void OnClickBack(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void OnClickConfirm(GameObject go)
    {
        Debug.Log("OnClickConfirm");
        // The trimmed text is what gets validated and sent, while the font check below reads the
        // untrimmed label text.
        string nickname = labelNickName.text.Trim();

        // When validation fails, the request is not sent and no loading UI appears.
        if (!GameHelper.CheckNickName(nickname))
            return;

        if (UINotMatchingLabel.isExistUnknownFontInText(labelNickName.font.bmFont, labelNickName.text))
        {
            MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "UI_LABEL_CREATE_NICKNAME_UNKNOWNFONT", "CONFIRM", null, string.Empty);
            return;
        }

        // The nation is read from the SelectCharacter window, so that window's currentNation must
        // already be set.
        UISelectCharacter uiSelectChar = UIWindowManager.Instance.GetUIWindowComponent<UISelectCharacter>("SelectCharacter");

		Root.Instance.CommonUIManager.ShowServerLoding();

		string signatureKey = DeviceHelper.GetKeySignature();
		string signatureSo = DeviceHelper.GetSoSignature();
		string signatureAPK = DeviceHelper.GetAPKSignature();
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!Key signature = " + signatureKey);
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!So signature = " + signatureSo);
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!APK signature = " + signatureAPK);

        // Set before the request is sent, so the flag is already raised when the login callback
        // runs.
        Root.Instance.isCreateUser = true;

		NetworkManager.Instance.CallWithoutProgressUI(Intro.OnNetworkCallback_LoginUser, "UserService.createUser",
                                              nickname, (int)uiSelectChar.currentNation, Localization.Localize("PROFILE"),
			Root.Instance.GetLanguage(), DeviceHelper.deviceModel(), signatureKey, signatureSo, signatureAPK);
    }
    #endregion
}
