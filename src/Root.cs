/*
 * Keeps one persistent root object that loads build settings in Awake, chooses the config address
 * and language from them, and hands localization and availability checks to DatabaseHelper in
 * Start. It registers UI managers announced through the Messenger. It hides the device navigation
 * bar on resume and shortly after touches, and reports pause changes to the server for a logged-in
 * user. It also holds a downloaded word list used to reject nicknames and mask chat text. A list
 * of bought package items decides whether a shop package is still shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;
using System;

public class Root : MonoBehaviour
{
	public static bool AdminLanguage;
	public bool isCreateUser;
	/// <summary>
	/// Set only by SetNewUserState, after its repeat check has passed.
	/// </summary>
	protected ENewUserState newUserState;
	/// <summary>
	/// State name plus message of the last accepted SetNewUserState call, compared so an identical
	/// repeat is dropped.
	/// </summary>
	protected string lastSentNewUserState = string.Empty;
	/// <summary>
	/// Reset to None whenever OnUpdateNewUserClientState runs.
	/// </summary>
	protected ENewUserAction userActionFlag;
	public DisableSystemUI disableSystemUI = new DisableSystemUI();
	
	[HideInInspector]
	public UserInfo UserInfo { get; set; }
	public string ChannelUserID { get; set; }
	public string JaldaRexAuthData { get; set; }
	public string JaldaRexUserNo { get; set; }
	public ulong JaldaRexFBUID { get; set; }
	public string FenvirioSessionToken { get; set; }
	public string FenvirioExtendToken { get; set; }
	public int ServerID { get; set; }
	public int BranchCode { get; set; }
	
	/// <summary>
	/// Reads the shared WheelOfDestiny instance on every access; the private setter discards its
	/// value.
	/// </summary>
	public WheelOfDestiny Destiny
	{
		get
		{
			return WheelOfDestiny.instance;
		}
		private set
		{
		}
	}
	
	/// <summary>
	/// A user counts as logged in as soon as UserInfo is assigned.
	/// </summary>
	public bool isLoginUser
	{
		get
		{
			return UserInfo != null;
		}
	}

	[HideInInspector]
	private Dictionary<string, UIManager> dicUIManager = new Dictionary<string, UIManager>();
	
	public BuildSettings buildSettings = new BuildSettings();
	
	protected Log FileLog = new Log();
	
	public static bool IsFirstEnterToLobby { get; set; }
	
	// Exos
	public static bool IsFirstEnterToExos { get; set; }
	
	public static bool IsVisitUser { get; set; }
	public static uint VisitUserKey { get; set; }
	
	/// <summary>
	/// Does nothing when the IS_NEWUSER setting is 0, or when state and msg join into the same
	/// string as the last accepted call. For example, the same state with msg "a" twice forwards
	/// only the first call, but a new msg passes. Accepted calls store the state and pass msg and
	/// fenvirioNo on.
	/// </summary>
	public void SetNewUserState(ENewUserState state, string msg="", string fenvirioNo="")
	{
		string combine = (state.ToString() + msg);
		if(SettingPrefs.Instance.IS_NEWUSER == 0 || lastSentNewUserState == combine)
			return;
		
		lastSentNewUserState = combine;
		
		newUserState = state;
		OnUpdateNewUserClientState(msg, fenvirioNo);
	}
	public void SetUserActionFlag(ENewUserAction flag)
	{
		userActionFlag = flag;
	}
	
	[HideInInspector]
	public UICommon CommonUIManager { get; private set; }
	public UITutorial tutorialUIManager { get; private set; }
	
	public Log GetFileLog()
	{
		return FileLog;
	}
	public bool GetIsForceOpenContents()
	{
		return false;
	}

	#region Singleton
	/// <summary>
	/// Null until the first Awake assigns it, which is what IsReady reports.
	/// </summary>
	public static Root Instance
	{
		get
		{				
			return instance;
		}
	}
	public static bool IsReady
	{
		get
		{
			return instance != null;
		}
	}
	public bool IsSuperPower = false;
	public bool IsPayTest = false;
	public bool IsForceOpenContents = false;
	#endregion

	#region apex
	private void OnNetworkCallback_ApplicationPause(Hashtable data)
	{
		Debug.Log("***Call OnNetworkCallback_ApplicationPause param : " + (int)(Int64)data["result"]);

	}
	/// <summary>
	/// Sends 1 when going to background and 0 on return, without retry, and only when no popup flag
	/// is set. Returning to foreground resets SceneManager.ShowPopup, so the next pause is reported
	/// again.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		// 사인인 유저가 스크립트를 진행 하지 않았을때를 체크함.
		if (isLoginUser && !SceneManager.ShowPopup)
		{
			NetworkManager.Instance.CallNoRetry(OnNetworkCallback_ApplicationPause, "UserService.applicationPause", (pauseStatus == true) ? 1 : 0);
			Debug.Log("***CallNoRetry UserService.applicationPause param : " + ((pauseStatus == true) ? 1 : 0));
		}
		// 기기 네비게이션 버튼 숨김
		if (disableSystemUI != null)
		{
			disableSystemUI.DisableNavUI();
		}
		if (pauseStatus == true)
		{
			Debug.Log("***App is in Background!");
		}
		else
		{
			Debug.Log("***App is in Foreground!");
			SceneManager.ShowPopup = false;
		}
	}

	/// <summary>
	/// Starts at most one delayed navigation-bar hide per frame, when any touch began this frame;
	/// touches in later frames start further coroutines.
	/// </summary>
	private void Update()
	{
		bool isTouch = false;
		for (int i = 0; i < Input.touchCount; ++i)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
			{
				isTouch = true;
				break;
			}

		}

		if (isTouch == true)
		{
			StartCoroutine(WaitDisableNavUI(0.3f));
		}

	}
	public IEnumerator WaitDisableNavUI(float time)
	{
		yield return new WaitForSeconds(time);
		if (disableSystemUI != null)
		{
			disableSystemUI.DisableNavUI();
		}
	}
	private void OnMessageBoxCallback_Quit(int buttonIndex, string data)
	{
		Application.Quit();
	}
	
	
	
	private void OnApplicationQuit()
	{

	}

	#endregion

	#region monobehaviour relation method
	/// <summary>
	/// One filter word. isContain is true when its line held a second tab-separated field;
	/// FilterNick then needs an exact match, otherwise a substring match.
	/// </summary>
	public class TextFilter
	{
		public string text;
		public bool isContain;
	}
	public List<TextFilter> textFilter = new List<TextFilter>();
	
	/// <summary>
	/// One purchase: key identifies it for duplicate checks, shopID the package, and rebuyType,
	/// dateBuy and period (hours) decide when it may show again.
	/// </summary>
	public class BuyPackageItemInfo
	{
		public uint key;
		public uint shopID;
		public uint rewardID;
		public DateTime dateBuy;
		public EPackageShopRebuyType rebuyType;
		public int period;
	}
	protected List<BuyPackageItemInfo> listBuyPackageItemCode = new List<BuyPackageItemInfo>();

	/// <summary>
	/// The first Root becomes the static instance, survives scene loads and keeps the screen awake.
	/// A later one still loads build settings before destroying its own game object. Either way
	/// OnRegUIManager is subscribed and IsFirstEnterToExos is set.
	/// </summary>
	public virtual void Awake()
	{
		AdminLanguage = false;
		if (instance == null)
		  {
				IsFirstEnterToLobby = true;
				
				LoadBuildSettings();
				
				instance = this;
			
				JaldaRexAuthData = string.Empty;
				JaldaRexFBUID = 0;
				ServerID = -1;
				
				DontDestroyOnLoad(gameObject);
				
				Debug.Log("Root::Awake()");
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
		  }
		  else
		  {
			  LoadBuildSettings();
			
				Destroy(this.gameObject);
		  }
		  
		  Messenger<UIManager, string>.AddListener("OnRegUIManager", OnRegUIManager);

		// Exos
		IsFirstEnterToExos = true;
	}

	public virtual void Start()
	{
		Debug.Log ("Root::Start()");
		//---게임 실행단에서 처음으로 view 쪽에의 위험요소를 반환하기 위한 delegate 셋팅--//
		DatabaseHelper.OnLocalization = OnLocalization;
		DatabaseHelper.OnCheckAvailableState = OnCheckAvailableState;
		
		// 기기 네비게이션 버튼 숨김
		if (disableSystemUI != null)
		{
			disableSystemUI.DisableNavUI();
		}
	}

	public void Destroy()
	{
	}

	/// <summary>
	/// Returns false only for state 2 when the build's server type value is above 1; every other
	/// combination counts as available.
	/// </summary>
	protected bool OnCheckAvailableState(uint state)
	{
		if((int)Root.Instance.buildSettings.serverType > 1 &&
			state == 2u)
			return false;

		return true;
	}

	/// <summary>
	/// Returns an empty string while Localization has no instance, and the key itself when no
	/// DataLocalization row exists. Otherwise the build language picks the text, with en and
	/// unlisted languages getting the Korean text.
	/// </summary>
	protected string OnLocalization(string localizationKey)
	{
		if (Localization.instance == null)
			return string.Empty;
		
		DataLocalization data = DataLocalization.GetByEnumID(localizationKey);
		
		if (data == null)
			return localizationKey;
		
		switch(Instance.buildSettings.languageType)
		{
			case BuildSettings.LanguageType.ko:
				return data.GetKOR();
			case BuildSettings.LanguageType.zh_TW:
				return data.GetTWN();
			case BuildSettings.LanguageType.en:
			default:
				return data.GetKOR();
		}
	}
	
	#region option
	/// <summary>
	/// Subscriptions are paired with OnDisable, so a disabled Root receives no HUD or option
	/// messages.
	/// </summary>
	private void OnEnable()
	{
		Messenger<bool>.AddListener("OnShowHUDFPS", OnShowHUDFPS);
		Messenger<int>.AddListener("OnRefreshOption", OnRefreshOption);
	}
	private void OnDisable()
	{
		Messenger<bool>.RemoveListener("OnShowHUDFPS", OnShowHUDFPS);
		Messenger<int>.RemoveListener("OnRefreshOption", OnRefreshOption);
	}
	/// <summary>
	/// Acts only when bit 3 (value 8) is set and GameDataManager exists. For example, flag 9 sets
	/// 60 or 30 fps from the FPS60 setting, while flag 4 changes nothing.
	/// </summary>
	private void OnRefreshOption(int flag)
	{
		if(GameDataManager.Instance != null && (flag & (1 << 3)) > 0)
		{
			if(SettingPrefs.Instance.FPS60 == true)
			{
				Application.targetFrameRate = 60;
			}
			else
			{
				Application.targetFrameRate  = 30;
			}
		}
	}
	
	private void OnShowHUDFPS(bool show)
	{
		HUDFPS hudFPS = gameObject.GetComponent<HUDFPS>();
		if(hudFPS != null)
		{
			hudFPS.enabled = show;
		}
	}
	#endregion
	
	/// <summary>
	/// The two fixed names are cast to their manager types. Any other name is stored in
	/// dicUIManager, and a second registration under the same name replaces the first.
	/// </summary>
	private void OnRegUIManager(UIManager uiManager, string name)
	{
	  if (name == "[UI] Common")
		  CommonUIManager = (UICommon)uiManager;
	  else if (name == "[UI] Tutorial")
		  tutorialUIManager = (UITutorial)uiManager;
	  else
	  {
		  dicUIManager[name] = uiManager;
	  }
	}
	/// <summary>
	/// The lookup by name keeps it to one log camera; renaming the new instance lets later calls
	/// find it, and its log starts hidden.
	/// </summary>
	public void CreateLogCamera()
	{
		if (GameObject.Find("[System] LogCamera")==null)
		{
			GameObject log = Instantiate(Resources.Load("Camera/Log Camera")) as GameObject;
			log.name = "[System] LogCamera";
			InGameLog ingamelog = log.GetComponent<InGameLog>();
			ingamelog.show=false;
		}
	}
	/// <summary>
	/// Shows the log camera for server types below 3 or when the LOG_CAMERA preference is 1. It
	/// sets the language in both SettingPrefs and buildSettings before choosing Localization's
	/// language. Awake resets AdminLanguage to false just before calling this, so that path always
	/// picks zh_TW.
	/// </summary>
	public void LoadBuildSettings()
	{
		Debug.Log ("Root::LoadBuildSettings()");
		
		buildSettings.LoadFromDefaultFileInResources();
		
		int IS_LOGCAMERA_SHOW = PlayerPrefs.GetInt("LOG_CAMERA");
		
		if ((int)buildSettings.serverType < 3 || IS_LOGCAMERA_SHOW == 1)
		{
			CreateLogCamera();
		}

		// The configUrl setting, when given, points every server type at it; the addresses below
		// are used only without it.
		if (string.IsNullOrEmpty(buildSettings.configUrl))
		{
			// Server types outside these three keep whatever ApiServerUrl is already set.
			switch (buildSettings.serverType)
			{
				case BuildSettings.ServerType.Dev_GF:		NetworkManager.Instance.ServerProperty.ApiServerUrl = "http://203.0.113.10:780/download/assetbundle/config.xml";			break;
				case BuildSettings.ServerType.Staging_GF:	NetworkManager.Instance.ServerProperty.ApiServerUrl = "https://patch.example/live/config_staging.xml";	break;
				case BuildSettings.ServerType.Production_GF:NetworkManager.Instance.ServerProperty.ApiServerUrl = "https://patch.example/live/config_new.xml";				break;
			}
		}
		Debug.Log("Connect Server IP :" + NetworkManager.Instance.ServerProperty.ApiServerUrl);
		if (AdminLanguage)
		{
			SettingPrefs.Instance.LANGUAGE = BuildSettings.LanguageType.ko;
			buildSettings.languageType = BuildSettings.LanguageType.ko;
		}
		else
		{
			SettingPrefs.Instance.LANGUAGE = BuildSettings.LanguageType.zh_TW;
			buildSettings.languageType = BuildSettings.LanguageType.zh_TW;
		}

		Debug.Log ("[BuildSettings] Build User :" + buildSettings.buildUser);
		Debug.Log ("[BuildSettings] Build Date :" + buildSettings.buildDate);
		Debug.Log ("[BuildSettings] Store Type :" + buildSettings.storeType);
		Debug.Log ("[BuildSettings] Server Type :" + buildSettings.serverType);
		Debug.Log ("[BuildSettings] Game Data From :" + buildSettings.gameDataFrom);
		Debug.Log ("[BuildSettings] Language Type :" + buildSettings.languageType);
		Debug.Log ("[BuildSettings] Product Name :" + buildSettings.productName);
		Debug.Log ("[BuildSettings] Bundle Identifier :" + buildSettings.bundleIdentifier);
		Debug.Log ("[BuildSettings] Bundle Version :" + buildSettings.bundleVersion);
		Debug.Log ("[BuildSettings] Bundle Version Code :" + buildSettings.bundleVersionCode);
		Debug.Log ("[BuildSettings] Encrypt :" + buildSettings.encrypt);
		Debug.Log ("[BuildSettings] Use Assetbundle :" + buildSettings.useAssetBundle);

		if (buildSettings.languageType == BuildSettings.LanguageType.ko)
			Localization.instance.currentLanguage = "Kor";
		else
			Localization.instance.currentLanguage = "zh_TW";
	}
	
	/// <summary>
	/// Returns the enum name, rewriting only zh_TW as zh-TW; ko stays ko.
	/// </summary>
	public string GetLanguage()
	{
		string str = buildSettings.languageType.ToString();
		if(str == "zh_TW")
			str = "zh-TW";
		
		return str;
	}
	
	/// <summary>
	/// Returns null for unknown names, and also for Common and Tutorial, which never enter the
	/// dictionary.
	/// </summary>
	public UIManager GetUIManager(string name)
	{
		if(dicUIManager.ContainsKey(name))
			{
				return dicUIManager[name];
			}
		else
			{
				return null;
			}
	}
	public string GetBuildInfo()
	{
		return buildSettings.releaseFileName;
	}
	/// <summary>
	/// Joins server type, bundle version, version code and build date; version 1.2 with code 34
	/// gives the server type, then _1.2(34)_, then the date.
	/// </summary>
	public string GetBuildVersionString()
	{
	  StringBuilder str = new StringBuilder();
	  
	  str.Append(Instance.buildSettings.serverType.ToString());
	  str.Append("_");
	  str.Append(Instance.buildSettings.bundleVersion);
	  str.Append("(" + Instance.buildSettings.bundleVersionCode + ")_");
	  str.Append(Instance.buildSettings.buildDate);
	  
		return str.ToString();
	}

	public bool IsLocal()
	{
		return this is LocalRoot;
	}


	/// <summary>
	/// Skips when there is no DownloadTextFile component or lang's numeric value is 0. Otherwise it
	/// points the download at Filter_ plus the language name plus .txt under filterUrl and
	/// refreshes it.
	/// </summary>
	public void OnRefreshTextFilter(BuildSettings.LanguageType lang)
	{
		DownloadTextFile download = GetComponent<DownloadTextFile>();
		if (download != null && (int)lang != 0)
		{
			download.url = buildSettings.filterUrl + "/Filter_" + lang.ToString() + ".txt";
			download.OnRefresh();
		}
	}

	/// <summary>
	/// Rebuilds textFilter with one entry per line of the downloaded text. Each line is trimmed and
	/// split on tabs; the first field is the word, and any further field sets isContain. Blank
	/// lines become empty words, which both filters skip. The DownloadTextFile component and its
	/// text must exist.
	/// </summary>
	public void InitializeFilter()
	{
		DownloadTextFile download = GetComponent<DownloadTextFile>();
		textFilter.Clear();
		string[] group = download.mText.Split('\n');
		foreach (string str in group)
		{
			string[] cmd = str.Trim().Split('\t');
			TextFilter data = new TextFilter();
			data.text = cmd[0];
			data.isContain = false;
			if (cmd.Length > 1)
			{
				data.isContain = true;
			}
			textFilter.Add(data);
		}
	}

	/// <summary>
	/// Compares in lower case. For example, the word "ab" without isContain rejects "xAbx", but
	/// with isContain it rejects only "ab" or "AB".
	/// </summary>
	public bool FilterNick(string str)
	{
		foreach (TextFilter data in textFilter)
		{
			if (string.IsNullOrEmpty(data.text))
				continue;
			if (data.isContain == true)
			{
				if (str.ToLower().Equals(data.text.ToLower()) == true)
				{
					return true;
				}
			}
			else
			{
				if (str.ToLower().Contains(data.text.ToLower()) == true)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Matches words in lower case and builds the mask once, from the length of the first word
	/// found, then reuses it for later words. For example, a first match of "abc" gives "***", and
	/// a later four-letter match is also replaced by "***".
	/// </summary>
	public string FilterChat(string str)
	{
		string temp = string.Empty;
		foreach(TextFilter data in textFilter)
		{
			if (string.IsNullOrEmpty(data.text))
				continue;

			string lowStr = str.ToLower();
			string lowText = data.text.ToLower();
			if(lowStr.Contains(lowText) == true)
			{
				if(string.IsNullOrEmpty(temp) == true)
				{
					for(int i=0; i<data.text.Length; ++i)
					{
						temp += "*";
					}
				}

				// Infinity Loop 처리
				int loop = 0;

				int index = -1;
				// Applying each replacement to both lowStr and str keeps their indexes aligned and
				// stops the same occurrence from being found again. The counter ends a word's loop
				// after 102 replacements.
				while((index = lowStr.IndexOf(lowText)) >= 0)
				{
					lowStr = lowStr.Remove(index, lowText.Length);
					lowStr = lowStr.Insert(index, temp);
					str = str.Remove(index, lowText.Length);
					str = str.Insert(index, temp);

					if(loop++ > 100)
						break;
				}
			}
		}

		return str;
	}
	#endregion

	#region
	/// <summary>
	/// Backing field for Instance, assigned in Awake.
	/// </summary>
	protected static Root instance;
	#endregion
	
	/// <summary>
	/// Only clears the user action flag; msg and fenvirioNo are not read.
	/// </summary>
	public void OnUpdateNewUserClientState(string msg = "", string fenvirioNo = "")
	{
		userActionFlag = ENewUserAction.None;
	}
	private void OnNetworkCallback_UpdateNewUserClientState(Hashtable result)
	{

	}

	public void ClearPackageItem()
	{
		listBuyPackageItemCode.Clear();
	}

	/// <summary>
	/// A key already in the list is logged as an error and not added again, so each key appears
	/// once.
	/// </summary>
	public void AddPackageItem(uint key, uint shopID, uint rewardID, DateTime dateBuy, EPackageShopRebuyType rebuyType, int period)
	{
		if(IsExistPackageItem(key) == true)
		{
			Debug.LogError("AddPackageItem !!! IsExistPackageItem " + key + ", shopID : " + shopID);
			return;	
		}

		BuyPackageItemInfo itemInfo = new BuyPackageItemInfo();
		itemInfo.key = key;
		itemInfo.shopID = shopID;
		itemInfo.rewardID = rewardID;
		itemInfo.dateBuy = dateBuy;
		itemInfo.rebuyType = rebuyType;
		itemInfo.period = period;

		listBuyPackageItemCode.Add(itemInfo);
	}
	/// <summary>
	/// Loads the shop row and compares a user value with its threshold. The value is the player
	/// level by default, or LastDungeonID or VipLevel when the condition names them. UserInfo must
	/// be set whenever the condition type is not None.
	/// </summary>
	public bool CheckPackageCondition(uint shopID)
	{
		DataPackageShop dataPackageShop = DataPackageShop.GetByID(shopID);
		bool condition = true;
		EPackageShopConditionType conditionType = (EPackageShopConditionType)dataPackageShop.GetCONDITION_TYPE();
		int thresholdValue = (int)dataPackageShop.GetCONDITION_VALUE();

		if (conditionType != EPackageShopConditionType.None)
		{
			condition = false;
			EPackageShopConditionSignType signType = (EPackageShopConditionSignType)dataPackageShop.GetCONDITION_SIGN_TYPE();
			int thresholdTypeValue = Root.Instance.UserInfo.Level;
			if (conditionType == EPackageShopConditionType.LastDungeonID)
			{
				thresholdTypeValue = Root.Instance.UserInfo.LastDungeonID;
			}
			else if (conditionType == EPackageShopConditionType.VipLevel)
			{
				thresholdTypeValue = Root.Instance.UserInfo.VipLevel;
			}

			// The All sign type, and any sign type not handled here, leaves the condition false.
			// None as the condition type returns true, with no comparison made.
			if (signType != EPackageShopConditionSignType.All)
			{
				if (signType == EPackageShopConditionSignType.Equal)
				{
					if (thresholdTypeValue == thresholdValue)
					{
						condition = true;
					}
				}
				else if (signType == EPackageShopConditionSignType.Greater)
				{
					if (thresholdTypeValue >= thresholdValue)
					{
						condition = true;
					}
				}
				else if (signType == EPackageShopConditionSignType.Less)
				{
					if (thresholdTypeValue <= thresholdValue)
					{
						condition = true;
					}
				}
				else if (signType == EPackageShopConditionSignType.Range)
				{
					// Range packs both inclusive bounds into one number: 2050 gives min 20 and max
					// 50, so the upper bound must be below 100.
					int minLevel = thresholdValue / 100;
					int maxLevel = thresholdValue % 100;
					if (thresholdTypeValue >= minLevel && thresholdTypeValue <= maxLevel)
					{
						condition = true;
					}
				}
			}
		}

		return condition;
	}
	/// <summary>
	/// Hides the package if any purchase of it blocks rebuying. Once always blocks, Period blocks
	/// until dateBuy plus period hours, and Monthly blocks while the purchase month number equals
	/// the server's current month. With no matching purchase the package is shown.
	/// </summary>
	public bool IsShowPackageItem(uint shopID)
	{
		foreach(BuyPackageItemInfo info in listBuyPackageItemCode)
		{
			if(info.rebuyType == EPackageShopRebuyType.Once)
			{
				if(info.shopID == shopID)
				{
					return false;
				}
			}
			else if(info.rebuyType == EPackageShopRebuyType.Period)
			{
				if(info.shopID == shopID)
				{
					// For example, a purchase at 10:00 with period 24 stays hidden until 10:00 the
					// next day by server time.
					DateTime buyPeriod = info.dateBuy.AddHours(info.period);
					if(buyPeriod.Ticks > TimeHelper.GetServerCurrentTime().Ticks)
					{
						return false;
					}
				}
			}
			else if(info.rebuyType == EPackageShopRebuyType.Monthly)
			{
				if(info.shopID == shopID)
				{
					if(info.dateBuy.Month == TimeHelper.GetServerCurrentTime().Month)
					{
						return false;
					}
				}
			}
		}

		return true;
	}
	public bool IsExistPackageItem(uint key)
	{
		foreach(BuyPackageItemInfo info in listBuyPackageItemCode)
		{
			if(info.key == key)
			{
				return true;
			}
		}
		return false;
	}
}
