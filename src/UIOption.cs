/*
 * Options screen with Account, Game and Scenario tabs. OnEnable copies every setting from
 * SettingPrefs into private fields and syncs the sliders and checkboxes. Checkbox handlers write
 * their setting back at once, but the two volume sliders only broadcast a preview; Confirm stores
 * them and Back rebroadcasts the stored values. OnEnable also subscribes to logout and login-type
 * messages, which OnDisable removes. Logout, server change and several buttons hand off to the
 * platform SDK or return to the intro.
 */
using UnityEngine;

public class UIOption : UIManager
{
    /// <summary>
    /// Explicit values cover the first three; FPS through Help continue at 3 to 6.
    /// </summary>
    public enum Off
    {
        EventPush = 0,
        LocalPush = 1,
        Vibration = 2,
        FPS,
        SkillMotion,
        Alarm,
        Help
    }

    public XSUIState optionState;
    public XSUIState popupState;

    public XSUIState loginTypeState;
    public UILabel labelLoginID;
    public UILabel labelLanguage;
    public UILabel labelServerName;
    public UILabel labelVersion;
    public GameObject btnLogOut;
    public GameObject btnConvertMember;
    public GameObject btnOfferWall;
    public GameObject btnCoupon;
    public GameObject btnLanguage;
    public UITable languageButtons;

    /// <summary>
    /// Working copies; the volume pair can differ from SettingPrefs until OnClickConfirm writes
    /// them.
    /// </summary>
    private float savedBGM = 1.0f;
    private float savedFX = 1.0f;
    /// <summary>
    /// The push and vibration checkboxes are inverted: checked means the option is off, so OnEnable
    /// checks them with the negated value and their handlers store !isChecked.
    /// </summary>
    private bool savedPushAlram = true;
    private bool savedLocalPushAlram = true;
    private bool savedFPS60 = true;
    private bool savedVibrationAlarm = true;
    private bool savedSkillMotion = true;
    private bool savedGameAlarm = true;
    private bool savedGameHelp = true;

    /// <summary>
    /// Sets button visibility, the language checkbox and the login-type badge once; OnEnable
    /// handles what is reloaded on each opening.
    /// </summary>
    void Awake()
    {
        base.Awake();

        SetLogOutButton();
        SetLanguageCheck();
        RefreshLoginType();
    }

    /// <summary>
    /// A ratio of 0.756 shows as "75%" because the int cast truncates.
    /// </summary>
    void RefreshBGM(float ratio)
    {
        GetControlComponent<UISlider>("SliderMusic", this.gameObject).sliderValue = ratio;

        GetControlComponent<UILabel>("labelValue", GetControlGameObject("SliderMusic", this.gameObject)).text = ((int)(ratio * 100.0f)).ToString()+"%";

        savedBGM = ratio;
    }

    void RefreshFX(float ratio)
    {
        GetControlComponent<UISlider>("SliderFX", this.gameObject).sliderValue = ratio;
        
        GetControlComponent<UILabel>("labelValue", GetControlGameObject("SliderFX", this.gameObject)).text = ((int)(ratio*100.0f)).ToString()+"%";

        savedFX = ratio;
    }

    void RefreshLoginType()
    {
        // Google login shows its badge only on Android; elsewhere the state is left as it was. An
        // unlisted type hides whichever child is active.
        if( GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.GFLogin )
        {
            loginTypeState.SetActive(string.Empty);
        }
        else if( GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.GuestLogin )
        {
            loginTypeState.SetActive("Guest");
        }
        else if( GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin )
        {
            loginTypeState.SetActive("Facebook");
        }
        else if( GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.GGLogin )
        {
            if( Application.platform == RuntimePlatform.Android )
            {
                loginTypeState.SetActive("AndroidGoogle");
            }
        }
        else
        {
            GameObject goActive = loginTypeState.GetActive();
            
            if( goActive != null )
                goActive.SetActive(false);
        }
    }

    void SetLanguageCheck()
    {
        // The button is found by name, "btn" followed by the language type. optionCanBeNone is
        // raised only around the isChecked assignment and set back to false.
        Transform currentLanguageButton = languageButtons.gameObject.transform.FindChild("btn"+Root.Instance.buildSettings.languageType);

        currentLanguageButton.GetComponent<UICheckbox>().optionCanBeNone = true;

        currentLanguageButton.GetComponent<UICheckbox>().isChecked = true;

        currentLanguageButton.GetComponent<UICheckbox>().optionCanBeNone = false;
    }

	void OnEnable()
    {
        // Each opening starts on the Account tab; the Tab checkbox below is checked to match.
        optionState.SetActive("Account");
        
        savedBGM = SettingPrefs.Instance.BGMRatio;
        savedFX = SettingPrefs.Instance.FXRatio;
        savedPushAlram = SettingPrefs.Instance.PushAlarm;
        savedLocalPushAlram = SettingPrefs.Instance.LocalPushAlarm;
        savedFPS60 = SettingPrefs.Instance.FPS60;
        savedVibrationAlarm = SettingPrefs.Instance.VibrationAlarm;
        savedSkillMotion = SettingPrefs.Instance.SkillMotion;
        savedGameAlarm = SettingPrefs.Instance.GameAlarm;
        savedGameHelp = SettingPrefs.Instance.GameHelp;
        
        RefreshBGM(savedBGM);
        RefreshFX(savedFX);
        
        UICheckbox check = GetControlComponent<UICheckbox>("btnEventPush", this.gameObject);
        
        CheckOn(check, !savedPushAlram);
        
        check = GetControlComponent<UICheckbox>("btnLocalPush", this.gameObject);
        
        CheckOn(check, !savedLocalPushAlram);
        
        check = GetControlComponent<UICheckbox>("btnVibration", this.gameObject);

        CheckOn(check, !savedVibrationAlarm);

        // FPS uses two checkboxes named "60" and "30"; the one matching the setting is checked.
        check = GetControlComponent<UICheckbox>(savedFPS60?"60":"30", this.gameObject);
        
        CheckOn(check, true);

        check = GetControlComponent<UICheckbox>("btnSkillMotion", this.gameObject);
        
        CheckOn(check, savedSkillMotion);
        
        check = GetControlComponent<UICheckbox>("btnAlarm", this.gameObject);
        
        CheckOn(check, savedGameAlarm);
        
        check = GetControlComponent<UICheckbox>("btnHelp", this.gameObject);
        
        CheckOn(check, savedGameHelp);

        check = GetControlComponent<UICheckbox>("btnTabAccount", GetControlGameObject("Tab", this.gameObject));
        
        CheckOn(check, true);


        
        // Added on every enable and paired with the removals in OnDisable.
        Messenger.AddListener("OnSuccessLogout", SuccessLogout);
        Messenger.AddListener("OnFailLogout", FailLogout);
		Messenger.AddListener("OnRefreshLoginType", RefreshLoginType);

		labelVersion.text = Root.Instance.GetBuildVersionString();

		labelLoginID.text = Root.Instance.JaldaRexUserNo.ToString();

		GameObject languageInfo = GetControlGameObject("Language", this.gameObject);

		if( languageInfo != null )
		{
			XSUIState bgImgInfo = GetControlComponent<XSUIState>("NationTypeState", this.gameObject);

			if( bgImgInfo != null )
			{
				bgImgInfo.SetActive( Root.Instance.buildSettings.languageType.ToString() );				
			}
		}

		GameObject serverInfo = GetControlGameObject("Server", this.gameObject);

		if( serverInfo != null )
		{
			labelServerName.text = Intro.ConfigInfos.Server.name;

			GameObject serverButton = GetControlGameObject("btnServer", serverInfo);

			if( serverButton != null )
			{				
				// The server button shows only when more than one server is configured;
				// OnClickSelectServer checks the same count.
				serverButton.SetActive(Intro.ConfigInfos.Server.count > 1);
			}
		}

		if( Root.Instance.UserInfo != null )
		{
			// The language button shows only for UserType 100 or above; with no UserInfo it keeps
			// its current state.
			btnLanguage.SetActive( Root.Instance.UserInfo.UserType >= 100 );
		}

    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnSuccessLogout", SuccessLogout);
        Messenger.RemoveListener("OnFailLogout", FailLogout);
		Messenger.RemoveListener("OnRefreshLoginType", RefreshLoginType);
    }

    void SetLogOutButton()
    {
        // When NetworkManager.isReviewServer is true, the coupon button and the RecommendCode
        // entry in its parent are hidden.
        btnCoupon.SetActive(!NetworkManager.isReviewServer);

        btnOfferWall.SetActive(false);
        
        // Logout is offered only on Android and iOS, and account conversion there only for guest
        // accounts.
        if (UnityEngine.Application.platform == RuntimePlatform.Android ||
		    UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer )
        {
            btnLogOut.SetActive(true);
            
            if( GFSDKManager.Instance.CallGetAccountGuestOrNot() )
            {
                btnConvertMember.SetActive(true);
            }
            else
            {
                btnConvertMember.SetActive(false);
            }

        }
        else
        {
            btnLogOut.SetActive(false);

            btnConvertMember.SetActive(false);
        }

        if( NetworkManager.isReviewServer )
        {
            GameObject linksGrid = btnCoupon.transform.parent.gameObject;
            linksGrid.transform.FindChild("RecommendCode").gameObject.SetActive(false);
        }
    }

    void OnSliderChangeBGM(float value)
    {
        RefreshBGM(value);
        
        // Sliders only preview volume through the broadcast; SettingPrefs keeps the old value
        // until OnClickConfirm.
        Messenger<SoundController.SoundType, float>.Broadcast("RefreshVolume", SoundController.SoundType.BGM, savedBGM);
    }
    
    void OnSliderChangeFX(float value)
    {
        RefreshFX(value);
        
        Messenger<SoundController.SoundType, float>.Broadcast("RefreshVolume", SoundController.SoundType.FX, savedFX);
    }
    
    void OnCheckEventPush(UICheckbox checkbox)
    {
        // Inverted: a checked box stores false. updateGCM is called after the new value is stored.
        savedPushAlram = !checkbox.isChecked;
        
        SettingPrefs.Instance.PushAlarm = savedPushAlram;

        GFSDKManager.Instance.updateGCM();
    }
   
    void OnCheckLocalPush(UICheckbox checkbox)
    {
        savedLocalPushAlram = !checkbox.isChecked;
        
        SettingPrefs.Instance.LocalPushAlarm = savedLocalPushAlram;

        // Local push is switched on or off right away to match.
        if( savedLocalPushAlram )
        {
            LocalPush.GetInstance().PushOn();
        }
        else
        {
            LocalPush.GetInstance().PushOff();
        }
    }
   
    void OnCheckVibration(UICheckbox checkbox)
    {
        savedVibrationAlarm = !checkbox.isChecked;
        
        SettingPrefs.Instance.VibrationAlarm = savedVibrationAlarm;
    }

    void OnCheckFPS(UICheckbox checkbox)
    {
        // Both FPS checkboxes fire on a change; only the one becoming checked acts, and a name
        // containing "60" selects 60 FPS.
        if( checkbox.isChecked )
        {
            savedFPS60 = checkbox.gameObject.name.Contains("60");

            SettingPrefs.Instance.FPS60 = savedFPS60;

		    // Sends the FPS option id as an int; no listener is required.
		    Messenger<int>.Broadcast("OnRefreshOption", (int)OptionMenuType.FPS, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnCheckSkillMotion(UICheckbox checkbox)
    {
        // Unlike push and vibration, this and the next two settings store the checked state
        // directly.
        savedSkillMotion = checkbox.isChecked;
        
        SettingPrefs.Instance.SkillMotion = savedSkillMotion;
    }
    
    void OnCheckAlarm(UICheckbox checkbox)
    {
        savedGameAlarm = checkbox.isChecked;
        
        SettingPrefs.Instance.GameAlarm = savedGameAlarm;
		
		Messenger<int>.Broadcast("OnRefreshOption", (int)OptionMenuType.Alarm, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    
    void OnCheckHelp(UICheckbox checkbox)
    {
        savedGameHelp = checkbox.isChecked;
        
        SettingPrefs.Instance.GameHelp = savedGameHelp;
    }
    
    void OnClickConfirm(GameObject go)
    {
        SettingPrefs.Instance.BGMRatio = savedBGM;
        SettingPrefs.Instance.FXRatio = savedFX;
    }
    
    /// <summary>
    /// Restores the volume preview to the stored values, undoing slider moves that were not
    /// confirmed.
    /// </summary>
    void OnClickBack(GameObject go)
    {
        Messenger<SoundController.SoundType, float>.Broadcast("RefreshVolume", SoundController.SoundType.BGM, SettingPrefs.Instance.BGMRatio);
        Messenger<SoundController.SoundType, float>.Broadcast("RefreshVolume", SoundController.SoundType.FX, SettingPrefs.Instance.FXRatio);
    }
    
    void OnClickLogout(GameObject go)
    {
        MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", "UI_LABEL_LOGOUT_QUESTION", "NO", "YES", OnMessageBoxCallback_Logout, string.Empty);
    }

    void OnClickCopyID(GameObject go)
    {
        // Copies the user number that OnEnable put in labelLoginID.
        UniPasteBoard.SetClipBoardString (labelLoginID.text);
    }

    void OnClickSelectLanguage(GameObject go)
    {
        GameObject goPopup = popupState.SetActive("Localization");
    }

	void OnMessageBoxCallback_SelectServer(int buttonIndex, string data)
	{
		if( buttonIndex == 1 )
		{
			// Button 1 is CONFIRM; ServerID is set to -1 before returning to the intro.
			Root.Instance.ServerID = -1;			
			
			NetworkManager.Instance.ReturnToIntro();
		}
	}

    void OnClickSelectServer(GameObject go)
    {
        if( Intro.ConfigInfos.Server.count <= 1 )
        	return ;

		MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", "MSG_OPTION_CHANGE_WARNING", "CANCEL", "CONFIRM", OnMessageBoxCallback_SelectServer, string.Empty);
    }

	void OnClickCoupon(GameObject go)
	{
	}

	void OnClickNotice(GameObject go)
	{
	}

    void OnClickCS(GameObject go)
    {
        GFSDKManager.Instance.CallOnlineService();
    }

    void OnClickRecommendCode(GameObject go)
    {
        // Opens the RecommendCode popup with the user key as Base64 of its UTF-8 text, e.g. key
        // 123 gives "MTIz".
        UILabel label = popupState.SetActive("RecommendCode").transform.FindChild("labelCode").GetComponent<UILabel>();

        string key = (Root.Instance.UserInfo.Key).ToString();
		byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(key);
		string encodedCode = System.Convert.ToBase64String(toEncodeAsBytes);

		Debug.Log ( "encodedCode : " + encodedCode );

        label.text = encodedCode;
    }

	void OnClickCopyRecommendCode(GameObject go)
	{
        // Reads from whichever popup is active, so it expects the RecommendCode popup opened by
        // OnClickRecommendCode.
        UILabel label = popupState.GetActive().transform.FindChild("labelCode").GetComponent<UILabel>();

		UniPasteBoard.SetClipBoardString (label.text);
	}

	void OnClickOfferWall(GameObject go)
	{
	}

	void OnClickConvertMember(GameObject go)
	{
		GFSDKManager.Instance.CallBinding();
	}

	void OnClickConfirmPopup(GameObject go)
	{
		// Hides whichever popup child is currently active.
		popupState.GetActive().SetActive(false);
	}


    /// <summary>
    /// Tabs are told apart by name: "Game", then "Scenario", anything else Account; unchecking does
    /// nothing.
    /// </summary>
    void OnCheckedTabMenu(UICheckbox go)
    {
        if( go.isChecked )
        {
            if( go.name.Contains("Game") )
            {
                GameObject goPopup = optionState.SetActive("Game");
            }
            else if( go.name.Contains("Scenario") )
            {
                optionState.SetActive("Scenario");
            }
            else
            {
                optionState.SetActive("Account");
            }
        }
    }

    
    
    /// <summary>
    /// On YES the SDK logout is started and the screen returns to the intro at once. SuccessLogout
    /// and FailLogout also return to the intro if they are still subscribed.
    /// </summary>
    void OnMessageBoxCallback_Logout(int buttonIndex, string data)
    {
        if( buttonIndex == 1 )
        {
            GFSDKManager.Instance.InGameLogout();

            NetworkManager.Instance.ReturnToIntro();
        }
    }
    
    void SuccessLogout()
    {
        Debug.Log("SuccessLogout!!!!");
        
        // The login kind is set to -1 and saved before leaving.
        GameDataManager.Instance.SetLoginKind(-1);
        GameDataManager.Instance.Save();

        NetworkManager.Instance.ReturnToIntro();
    }
    
    void FailLogout()
    {
        Debug.LogError("Logout Fail!!!!");

        NetworkManager.Instance.ReturnToIntro();
    }
}
