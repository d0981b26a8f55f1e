/*
 * Runs the startup sequence as a state machine over Intro.State. The steps are a splash wait,
 * reading a server config XML and choosing a server, fetching environment infos, patching asset
 * bundles and game data, SDK login and account login. Each OnState_ coroutine moves on with
 * ChangeState, either at once or after waiting while IsNotChangedState until a network callback, a
 * Messenger download event or a message-box callback switches the state. ConfigInfos is filled by
 * the XML parse and read by the server selection in MAINTENANCE and by SELECT_SERVER. After
 * account login, a chain of static callbacks loads user data one request at a time and ends by
 * broadcasting OnReadyState, which switches to READY.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class Intro : FSM<Intro.State>
{
	/// <summary>
	/// The states run roughly in declaration order. PATCH_ASSETBUNDLE can return to INTRO after a
	/// completed patch, and in this class ERROR is entered only from PATCH_ASSETBUNDLE when
	/// SceneManager.HasError is not empty.
	/// </summary>
	public enum State
	{
		INTRO,
		MAINTENANCE,
		NETWORK_GET_CDN_INFOS,
		NETWORK_GET_ENVIRONMENT_INFOS,
		PATCH_ASSETBUNDLE,
		PATCH_DATA,
		AUTH,
		SELECT_SERVER,
		LOGIN,
		READY,
		ERROR
	}

	/// <summary>
	/// Holds the parsed config and the server picked from it; serverID, server_maintenance and ip
	/// are copied from one servers entry by OnCheckServer or OnState_MAINTENANCE.
	/// </summary>
	public class ConfigInfos
	{
		public struct Server
		{
			/// <summary>
			/// count and name are static, so all Server values share them: count is the list size
			/// from the last parse, and name is the signature of the last chosen server.
			/// </summary>
			public static int count;

			public static string name = string.Empty;

			public int id;

			public int maintenance;

			public string ip;

			public string suffix;

			/// <summary>
			/// Display text built as "id. name suffix"; it is shown in the picker and copied to the
			/// static name when the server is chosen.
			/// </summary>
			public string signature;
		}

		/// <summary>
		/// -1 is the value before any config is parsed. OnState_MAINTENANCE treats a remaining -1
		/// as a failed update, 0 as open and any other value as maintenance.
		/// </summary>
		public int maintenance = -1;

		/// <summary>
		/// Inserted into the ERROR_LOGIN_UNDER_INSPECTION message when maintenance is neither 0 nor
		/// -1.
		/// </summary>
		public string time = "00:00~00:00";

		/// <summary>
		/// Read from the code attribute of server_list/branch, handed to Root.BranchCode in
		/// SELECT_SERVER and then sent with the login call.
		/// </summary>
		public int branchCode;

		/// <summary>
		/// Address of the chosen server; OnState_MAINTENANCE writes it into ApiServerUrl in place
		/// of the config URL.
		/// </summary>
		public string ip = string.Empty;

		public List<Server> servers = new List<Server>();

		public int serverID;

		public int server_maintenance;
	}

	public UIDownloadState downloadState;

	/// <summary>
	/// Carries the percentage text during the asset bundle download; the other steps clear it or
	/// fill it.
	/// </summary>
	public UIDownloadState downloadState2;

	public UIManager introUIManager;

	public GameObject loadingToon;

	public GameObject uiAuth;

	public GameObject uiSelectServer;

	public XSUIState uiServerTrigger;

	/// <summary>
	/// Gates OnClickTouchScreen; in this class it becomes true only through OnReadyIntro.
	/// </summary>
	public bool isReady;

	/// <summary>
	/// Keeps the loading toon from being switched on more than once, because nothing in this class
	/// resets it.
	/// </summary>
	protected bool showLoadingToon;

	/// <summary>
	/// Starts true, so nothing waits. OnState_MAINTENANCE sets it false while the server picker is
	/// open, and OnClickConnect sets it back.
	/// </summary>
	private bool isReceivedUserReponse = true;

	/// <summary>
	/// Stays empty until the environment-infos callback builds it from ClientDataVersion;
	/// PATCH_DATA and OnCompletedDownload both use it to name the data file.
	/// </summary>
	private string dataFileName = string.Empty;

	private bool isFinishTweenDownloadState;

	private ConfigInfos configInfos;

	/// <summary>
	/// Counts OnClickPayTest presses before the package popup opens.
	/// </summary>
	private int touchCount;

	private int checkLoading;

	/// <summary>
	/// Unity calls OnEnable before Start, so the listeners are registered and GameDataManager.Load
	/// has run before configInfos exists. The device identifier becomes ChannelUserID here, before
	/// the environment and login calls that send it.
	/// </summary>
	private void Start()
	{
		isReady = false;
		isFinishTweenDownloadState = false;
		configInfos = new ConfigInfos();
		Root.Instance.ChannelUserID = SystemInfo.deviceUniqueIdentifier;
		Debug.Log("Intro::Start()");
		NetworkManager.Enable();
		StartFSM();
	}

	/// <summary>
	/// Each listener added here is removed in OnDisable, so the handlers receive events only while
	/// the component is enabled.
	/// </summary>
	private void OnEnable()
	{
		Messenger.AddListener("OnCreateNewCharacter", OnCreateNewCharacter);
		Messenger.AddListener("OnReadyState", OnReadyState);
		Messenger<string>.AddListener("OnStartDownload", OnStartDownload);
		Messenger<string>.AddListener("OnCompletedDownload", OnCompletedDownload);
		Messenger<string>.AddListener("OnFailedDownload", OnFailedDownload);
		GameDataManager.Instance.Load();
		NetworkManager.Enable();
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("OnCreateNewCharacter", OnCreateNewCharacter);
		Messenger.RemoveListener("OnReadyState", OnReadyState);
		Messenger<string>.RemoveListener("OnStartDownload", OnStartDownload);
		Messenger<string>.RemoveListener("OnCompletedDownload", OnCompletedDownload);
		Messenger<string>.RemoveListener("OnFailedDownload", OnFailedDownload);
	}

	/// <summary>
	/// Shows the same touch prompt that OnState_READY shows, without changing state.
	/// </summary>
	private void OnCreateNewCharacter()
	{
		UIWindowManager.Instance.OnShowUIWindow("TouchScreen", true);
		downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_TOUCH"), 1f);
	}

	private void OnReadyState()
	{
		ChangeState(State.READY, false);
	}

	private void OnReadyIntro()
	{
		isReady = true;
	}

	/// <summary>
	/// The first 20 calls only raise touchCount and log it. From the 21st call on, each call opens
	/// the Login package popup, because touchCount is never reset.
	/// </summary>
	private void OnClickPayTest()
	{
		if (touchCount < 20)
		{
			touchCount++;
			Debug.Log(touchCount.ToString());
			return;
		}
		Debug.Log("StartPayTest");
		Root.Instance.CommonUIManager.OnShowPackagePopup(EPackageShopPopupType.Login);
	}

	private void OnClickLogin()
	{
		GFSDKManager.Instance.CallLogin();
	}

	/// <summary>
	/// Ignored until isReady is true. A user who is not logged in gets settings and game data reset
	/// and goes to the opening scene; a logged-in user goes to the lobby. The touch screen window
	/// is hidden in both cases.
	/// </summary>
	private void OnClickTouchScreen()
	{
		if (isReady)
		{
			if (!Root.Instance.isLoginUser)
			{
				SettingPrefs.Instance.Reset();
				if (GameDataManager.Instance != null)
				{
					GameDataManager.Instance.Reset();
				}
				SceneManager.Instance.ChangeScene("03.Openning", false);
			}
			else
			{
				SceneManager.Instance.ChangeScene("04.Lobby", true);
			}
			UIWindowManager.Instance.OnShowUIWindow("TouchScreen", false);
		}
	}

	private void OnFinishTweenDownloadState(UITweener tw)
	{
		isFinishTweenDownloadState = true;
	}

	/// <summary>
	/// Parses the config XML into configInfos and replaces the server list. A missing node or
	/// attribute makes SelectSingleNode or GetNamedItem return null, and the member access after it
	/// throws. Convert.ToInt16 throws for text that is not a number in the short range. Only suffix
	/// and the name_ node are optional.
	/// </summary>
	private void GetConfigInfosFromXml(string xml)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml(xml.Trim());
		XmlNode configNode = xmlDocument.SelectSingleNode("config");
		configInfos.maintenance = Convert.ToInt16(configNode.SelectSingleNode("maintenance").InnerText);
		configInfos.time = configNode.SelectSingleNode("time").InnerText;
		XmlNode branchNode = configNode.SelectSingleNode("server_list/branch");
		configInfos.branchCode = Convert.ToInt16(branchNode.Attributes.GetNamedItem("code").Value);
		configInfos.servers.Clear();
		// One struct is reused. Every field is reassigned for each child before Add copies the
		// value into the list, so no field carries over from the previous server.
		ConfigInfos.Server server = default(ConfigInfos.Server);
		foreach (XmlNode childNode in branchNode.ChildNodes)
		{
			// Non-element children such as comments or whitespace text have no Attributes and are
			// skipped.
			if (childNode.Attributes == null)
			{
				continue;
			}
			server.id = Convert.ToInt16(childNode.Attributes.GetNamedItem("id").Value);
			server.maintenance = Convert.ToInt16(childNode.SelectSingleNode("server_maintenance").InnerText);
			server.ip = childNode.SelectSingleNode("ip").InnerText;
			XmlNode suffixNode = childNode.SelectSingleNode("suffix");
			server.suffix = ((suffixNode != null) ? suffixNode.InnerText : string.Empty);
			// The display name defaults to the localized Portrait_ key built from the ENation name
			// of the id, or to the fixed text for id 0. A name_ node for the build's language
			// overrides both.
			string displayName = ((server.id != 0) ? Localization.instance.Get("Portrait_" + (ENation)server.id) : "Raimz");
			XmlNode nameNode = childNode.SelectSingleNode("name_" + Root.Instance.buildSettings.languageType);
			displayName = ((nameNode != null) ? nameNode.InnerText : displayName);
			// Example: id 3, display name N and an empty suffix give "3. N " with a trailing
			// space.
			server.signature = string.Format("{0}. {1} {2}", server.id, displayName, server.suffix);
			configInfos.servers.Add(server);
		}
		ConfigInfos.Server.count = configInfos.servers.Count;
	}

	/// <summary>
	/// On error the code only writes a log, and configInfos keeps its earlier values. On the first
	/// run that means maintenance -1 and an empty list, which OnState_MAINTENANCE answers with the
	/// update-failed box.
	/// </summary>
	private IEnumerator DownloadConfig(string url)
	{
		// The random query value, from 0 to 9,999,999, makes each request URL differ from the
		// previous one.
		WWW www = new WWW(url + "?random=" + UnityEngine.Random.Range(0, 10000000));
		yield return www;
		if (www.error == null)
		{
			Debug.Log("Loaded following XML " + www.text);
			GetConfigInfosFromXml(www.text);
		}
		else
		{
			Debug.Log("ERROR: " + www.error);
		}
	}

	/// <summary>
	/// Without asset bundles, the common UI is loaded here; with them, it comes from the
	/// 77.CommonUI level in PATCH_ASSETBUNDLE. The BI element shows "GF" only for zh_TW builds.
	/// This state is entered again when an asset bundle patch reaches CompletePatch.
	/// </summary>
	private IEnumerator OnState_INTRO()
	{
		NetworkManager.Enable();
		if (!Root.Instance.buildSettings.useAssetBundle)
		{
			yield return StartCoroutine(SceneManager.Instance.LoadCommonUI());
		}
		Root.IsVisitUser = false;
		GameObject biObject = GetControlGameObject("BI", introUIManager.gameObject);
		if (biObject != null)
		{
			XSUIState biState = GetControlComponent<XSUIState>("State", biObject);
			if (biState != null)
			{
				biState.SetActive((Root.Instance.buildSettings.languageType != BuildSettings.LanguageType.zh_TW) ? "Origin" : "GF");
			}
		}
		yield return new WaitForSeconds(5.5f);
		ChangeState(State.MAINTENANCE, false);
		yield return null;
	}

	/// <summary>
	/// Handles the picker's radio checkboxes, which are named by server id, plus one named blur
	/// that means no selection. The connect button is hidden while blur is checked. Picking a
	/// server under maintenance switches the group back to blur and shows the inspection message
	/// with an empty time. Any other match copies the server into configInfos, and a name that is
	/// not a number or matches no id changes nothing.
	/// </summary>
	private void OnCheckServer(UICheckbox checkbox)
	{
		if (!checkbox.isChecked || !(uiServerTrigger != null))
		{
			return;
		}
		GameObject connectButton = GetControlGameObject("btnConnect", uiSelectServer);
		if (connectButton != null)
		{
			connectButton.SetActive(checkbox.name != "blur");
		}
		uiServerTrigger.SetActive(checkbox.name);
		int serverId;
		if (!checkbox.isChecked || !int.TryParse(checkbox.name, out serverId))
		{
			return;
		}
		int i = 0;
		for (int count = configInfos.servers.Count; i < count; i++)
		{
			if (serverId != configInfos.servers[i].id)
			{
				continue;
			}
			ConfigInfos.Server server = configInfos.servers[i];
			if (server.maintenance > 0)
			{
				// Switching the radio group to blur keeps the refused server from staying
				// selected.
				UIManager.CheckOn(GetControlComponent<UICheckbox>("blur", checkbox.radioButtonRoot.gameObject), true);
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", string.Format(Localization.instance.Get("ERROR_LOGIN_UNDER_INSPECTION"), string.Empty), "CONFIRM", null, string.Empty);
			}
			else
			{
				configInfos.serverID = configInfos.servers[i].id;
				configInfos.server_maintenance = configInfos.servers[i].maintenance;
				configInfos.ip = configInfos.servers[i].ip;
				ConfigInfos.Server.name = configInfos.servers[i].signature;
			}
			break;
		}
	}

	/// <summary>
	/// Releases the wait loop in OnState_MAINTENANCE; the clicked object is not used.
	/// </summary>
	private void OnClickConnect(GameObject go)
	{
		isReceivedUserReponse = true;
	}

	/// <summary>
	/// Chooses a server and then gates on maintenance. With several servers, a stored ServerID is
	/// reused without asking the player; otherwise the picker is shown. A single server is taken
	/// directly. An empty list from a config that was read logs an error and stops here, leaving the
	/// machine in MAINTENANCE; an unreadable config goes on to the update-failure box.
	/// </summary>
	private IEnumerator OnState_MAINTENANCE()
	{
		Root.Instance.LoadBuildSettings();
		yield return StartCoroutine(DownloadConfig(NetworkManager.Instance.ServerProperty.ApiServerUrl));
		if (configInfos.servers.Count > 1)
		{
			// A stored ID that matches no entry falls through to the picker below.
			if (Root.Instance.ServerID >= 0 && configInfos.servers.Exists(s => s.id == Root.Instance.ServerID))
			{
				int i = 0;
				for (int count = configInfos.servers.Count; i < count; i++)
				{
					if (Root.Instance.ServerID == configInfos.servers[i].id)
					{
						// This is the same copy that OnCheckServer performs, but without its
						// maintenance check, so a stored server under maintenance is still chosen
						// here.
						configInfos.serverID = configInfos.servers[i].id;
						configInfos.server_maintenance = configInfos.servers[i].maintenance;
						configInfos.ip = configInfos.servers[i].ip;
						ConfigInfos.Server server = configInfos.servers[i];
						ConfigInfos.Server.name = server.signature;
						break;
					}
				}
			}
			else
			{
				// Opens the picker with the trigger set to blur.
				uiSelectServer.SetActive(true);
				uiServerTrigger.SetActive("blur");
				UITable serverTable = GetControlComponent<UITable>("table", uiSelectServer);
				if (serverTable != null)
				{
					Transform tableTransform = serverTable.transform;
					int j = 0;
					for (int count = configInfos.servers.Count; j < count; j++)
					{
						ConfigInfos.Server server = configInfos.servers[j];
						// Each table child is named by server id; the child named blur is left
						// alone.
						Transform serverEntry = tableTransform.FindChild(server.id.ToString());
						if (!(serverEntry.name == "blur"))
						{
							serverEntry.gameObject.SetActive(j < configInfos.servers.Count);
							if (serverEntry.gameObject.activeSelf)
							{
								GameObject lockEffect = GetControlGameObject("EffLock", serverEntry.gameObject);
								if (lockEffect != null)
								{
									// The lock effect marks servers whose maintenance is above 0,
									// the same test OnCheckServer uses to refuse them.
									lockEffect.SetActive(configInfos.servers[j].maintenance > 0);
								}
								UILabel descriptionLabel = GetControlComponent<UILabel>("labelDesc", serverEntry.gameObject);
								if (descriptionLabel != null)
								{
									descriptionLabel.text = configInfos.servers[j].signature;
								}
							}
						}
					}
					serverTable.repositionNow = true;
				}
				// Waits here, one frame at a time, until OnClickConnect sets the flag.
				isReceivedUserReponse = false;
				while (!isReceivedUserReponse)
				{
					yield return null;
				}
				uiSelectServer.SetActive(false);
				uiServerTrigger.SetActive("none");
				yield return new WaitForSeconds(0.4f);
			}
		}
		else if (configInfos.servers.Count == 1)
		{
			configInfos.serverID = configInfos.servers[0].id;
			configInfos.server_maintenance = configInfos.servers[0].maintenance;
			configInfos.ip = configInfos.servers[0].ip;
			ConfigInfos.Server.name = configInfos.servers[0].signature;
		}
		else if (configInfos.maintenance != -1)
		{
			Debug.LogError("what is server ip?");
			yield break;
		}
		// From here on, ApiServerUrl points at the chosen server's ip instead of the config URL.
		NetworkManager.Instance.ServerProperty.ApiServerUrl = configInfos.ip;
		Debug.Log(configInfos.maintenance + " : " + configInfos.time);
		Root.Instance.SetNewUserState(ENewUserState.GetCDNInfo);
		// Maintenance 0 proceeds. -1 means the config was never parsed; for example, a failed
		// download keeps the constructor value and leads to UI_LABEL_UPDATE_FAILED. Any other
		// value shows the inspection message with configInfos.time.
		if (configInfos.maintenance == 0)
		{
			ChangeState(State.NETWORK_GET_CDN_INFOS, false);
		}
		else
		{
			if (configInfos.maintenance == -1)
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "UI_LABEL_UPDATE_FAILED", "CONFIRM", OnMessageBoxCallback_GoTitle);
				// The endless yield keeps this coroutine from ever reaching the lines below.
				// Leaving this state is up to the message box callback.
				while (true)
				{
					yield return null;
				}
			}
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", string.Format(Localization.instance.Get("ERROR_LOGIN_UNDER_INSPECTION"), configInfos.time), "CONFIRM", OnMessageBoxCallback_GoTitle);
			while (true)
			{
				yield return null;
			}
		}
		// Reached only when maintenance is 0, after ChangeState has already been called in this
		// pass.
		downloadState.gameObject.SetActive(true);
		downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_CHECK"), 0f);
		downloadState2.Set(string.Empty, 0f);
		yield return null;
	}

	private IEnumerator OnState_NETWORK_GET_CDN_INFOS()
	{
		// The numbers 2 and 8, like 3, 4, 5 and 8 in later states, fill the placeholders of the
		// localized label.
		downloadState.Set(string.Format(Localization.instance.Get("UI_LABEL_UPDATE_GET_CDN"), 2, 8), 0f);
		ChangeState(State.NETWORK_GET_ENVIRONMENT_INFOS, false);
		yield return null;
	}

	private IEnumerator OnState_NETWORK_GET_ENVIRONMENT_INFOS()
	{
		downloadState.Set(string.Format(Localization.instance.Get("UI_LABEL_UPDATE_GET_ENVIRONMENT"), 3, 8), 0f);
		// One frame passes between showing the label and sending the request.
		yield return null;
		NetworkManager.Instance.Call(OnNetworkCallback_GetEnvironmentInfos, "GlobalService.getEnvironmentInfos", Root.Instance.ChannelUserID, Root.Instance.buildSettings.storeType.ToString().ToLower(), Root.Instance.GetLanguage(), Root.Instance.buildSettings.bundleVersion);
		// The state changes only from OnNetworkCallback_GetEnvironmentInfos, either directly or
		// through OnMessageBox_Patch.
		while (IsNotChangedState)
		{
			yield return null;
		}
	}

	/// <summary>
	/// With asset bundles enabled, this runs the patch, reports progress and then loads the
	/// 77.CommonUI level. Without them it goes straight to the SceneManager.HasError check: a
	/// non-empty HasError leads to ERROR, otherwise the flow goes to PATCH_DATA.
	/// </summary>
	private IEnumerator OnState_PATCH_ASSETBUNDLE()
	{
		UISlider downloadingBar = introUIManager.GetSlider("Downloading");
		downloadingBar.gameObject.SetActive(true);
		// Milestone index from 0 to 5, so each Downloading step is sent to SetNewUserState once
		// and in order.
		int downloadProgressState = 0;
		if (Root.Instance.buildSettings.useAssetBundle)
		{
			Root.Instance.SetNewUserState(ENewUserState.StartDownload, NetworkManager.Instance.ServerProperty.PatchAssetBundleUrl);
			XSAssetBundleManager.Instance.StartPatch(NetworkManager.Instance.ServerProperty.PatchAssetBundleUrl);
			while (!XSAssetBundleManager.Instance.isCompletePatch)
			{
				// When the patch state reads CompletePatch before isCompletePatch is set, the flow
				// starts over from INTRO.
				if (XSAssetBundleManager.Instance.currentPatchState == XSAssetBundle.Patch.State.CompletePatch)
				{
					ChangeState(State.INTRO, false);
					yield break;
				}
				if (XSAssetBundleManager.Instance.currentPatchState == XSAssetBundle.Patch.State.FailToPatch)
				{
					// On FailToPatch an extra frame is yielded and the label is left as it is.
					yield return null;
				}
				else if (XSAssetBundleManager.Instance.currentPatchState < XSAssetBundle.Patch.State.PrepareDownload)
				{
					downloadState.Set(string.Format(Localization.instance.Get("UI_LABEL_UPDATE_BUILD_ASSETBUNDLE"), 4, 8), 0f);
				}
				else if (XSAssetBundleManager.Instance.currentPatchState == XSAssetBundle.Patch.State.DownLoading)
				{
					string progress = string.Format(Localization.instance.Get("UI_LABEL_UPDATE_ASSETBUNDLE"), XSAssetBundleManager.Instance.progressCountOfDownloadBundles);
					downloadState.Set(progress, XSAssetBundleManager.Instance.totalProgressOfDownloadBundles);
					// Shown once for a new user, and only before the first milestone is passed.
					if (SettingPrefs.Instance.IS_NEWUSER == 1 && downloadProgressState == 0 && !showLoadingToon)
					{
						loadingToon.SetActive(true);
						showLoadingToon = true;
					}
					// The else-if chain advances at most one milestone per frame. Example: if
					// progress jumps to 0.6 in one frame, Downloading1, 10, 30 and 50 go out on
					// four frames in a row, and 80 waits until progress reaches 0.8.
					if (downloadProgressState == 0 && XSAssetBundleManager.Instance.totalProgressOfDownloadBundles >= 0.01f)
					{
						Root.Instance.SetNewUserState(ENewUserState.Downloading1);
						downloadProgressState = 1;
					}
					else if (downloadProgressState == 1 && XSAssetBundleManager.Instance.totalProgressOfDownloadBundles >= 0.1f)
					{
						Root.Instance.SetNewUserState(ENewUserState.Downloading10);
						downloadProgressState = 2;
					}
					else if (downloadProgressState == 2 && XSAssetBundleManager.Instance.totalProgressOfDownloadBundles >= 0.3f)
					{
						Root.Instance.SetNewUserState(ENewUserState.Downloading30);
						downloadProgressState = 3;
					}
					else if (downloadProgressState == 3 && XSAssetBundleManager.Instance.totalProgressOfDownloadBundles >= 0.5f)
					{
						Root.Instance.SetNewUserState(ENewUserState.Downloading50);
						downloadProgressState = 4;
					}
					else if (downloadProgressState == 4 && XSAssetBundleManager.Instance.totalProgressOfDownloadBundles >= 0.8f)
					{
						Root.Instance.SetNewUserState(ENewUserState.Downloading80);
						downloadProgressState = 5;
					}
					// The percentage is truncated, so 0.999 shows 99%.
					downloadState2.Set(string.Format("{0}%", (int)(XSAssetBundleManager.Instance.progressOfDownloadBundles * 100f)), XSAssetBundleManager.Instance.progressOfDownloadBundles);
				}
				yield return null;
			}
			downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_INITIALIZE_ASSETBUNDLE"), 0f);
			downloadState2.Set(string.Empty, 1f);
			Root.Instance.SetNewUserState(ENewUserState.Downloading100);
			// The level load runs as its own coroutine; the loop polls for its completion and
			// shows its progress.
			StartCoroutine(XSAssetBundleManager.Instance.LoadLevel("77.CommonUI", true));
			while (!XSAssetBundleManager.Instance.isCompletedLoadLevel("77.CommonUI"))
			{
				downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_INITIALIZE_ASSETBUNDLE"), XSAssetBundleManager.Instance.progressOfLoadLevel("77.CommonUI"));
				yield return null;
			}
			loadingToon.SetActive(false);
		}
		// Also checked without asset bundles, where INTRO loaded the common UI.
		if (SceneManager.HasError.Length > 0)
		{
			Root.Instance.SetNewUserState(ENewUserState.Downloading100, SceneManager.HasError);
			ChangeState(State.ERROR, false);
		}
		else
		{
			ChangeState(State.PATCH_DATA, false);
		}
		yield return null;
	}

	/// <summary>
	/// Local game data is loaded at once, and the flow goes to AUTH. Otherwise the file named by
	/// dataFileName is downloaded from PatchGameDataUrl. The loop only shows progress;
	/// OnCompletedDownload loads the file and moves to AUTH. After a failed download,
	/// OnFailedDownload shows a message box and this loop keeps running.
	/// </summary>
	private IEnumerator OnState_PATCH_DATA()
	{
		Root.Instance.SetNewUserState(ENewUserState.CompletedDownload);
		UISlider downloadingBar = introUIManager.GetSlider("Downloading");
		downloadingBar.gameObject.SetActive(true);
		downloadState.Set(string.Format(Localization.instance.Get("UI_LABEL_UPDATE_DOWNLOADING"), 5, 8), 0f);
		if (Root.Instance.buildSettings.gameDataFrom == BuildSettings.GameDataFrom.Local)
		{
			// Local data with these server types only logs an error, and loading still goes ahead.
			if (Root.Instance.buildSettings.serverType == BuildSettings.ServerType.Dev2 || Root.Instance.buildSettings.serverType == BuildSettings.ServerType.Staging_GF || Root.Instance.buildSettings.serverType == BuildSettings.ServerType.Production_GF)
			{
				Debug.LogError(string.Format("Check your game data. You are using the game data in local!!"));
			}
			GameHelper.LoadLocalDatabase();
			ChangeState(State.AUTH, false);
		}
		else
		{
			string downloadUrl = NetworkManager.Instance.ServerProperty.PatchGameDataUrl + "/" + dataFileName;
			StartCoroutine(RenvanixDownloadManager.Instance.Download(downloadUrl, false));
			while (IsNotChangedState)
			{
				float progress = RenvanixDownloadManager.Instance.GetProgress(downloadUrl);
				downloadState.Set(string.Format(Localization.instance.Get("UI_LABEL_UPDATE_DOWNLOADING"), 5, 8), progress);
				yield return null;
			}
		}
		yield return null;
	}

	/// <summary>
	/// The SDK login is started only on devices and only when no login type is stored yet. The loop
	/// then waits for any login type other than NotLogin, which in the editor must already be set.
	/// </summary>
	private IEnumerator OnState_AUTH()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.NotLogin)
			{
				// uiAuth is shown only when the SDK login is started, and the loop below hides it
				// once a login type is set.
				uiAuth.SetActive(true);
				GFSDKManager.Instance.CallLogin();
			}
		}
		while (IsNotChangedState)
		{
			// 0 is compared as the value of LoginType.NotLogin.
			if (GFSDKManager.Instance.userInfo.loginType != 0)
			{
				uiAuth.SetActive(false);
				ChangeState(State.SELECT_SERVER, false);
				break;
			}
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// The Root.ServerID set here is the stored ID that OnState_MAINTENANCE later reuses to skip
	/// the picker. The login call that follows sends both values.
	/// </summary>
	private IEnumerator OnState_SELECT_SERVER()
	{
		Root.Instance.SetNewUserState(ENewUserState.CompletedAuthFenvirio);
		Root.Instance.ServerID = configInfos.serverID;
		Root.Instance.BranchCode = configInfos.branchCode;
		ChangeState(State.LOGIN, false);
		yield return null;
	}

	/// <summary>
	/// The login request starts the callback chain. IsNotChangedState stays true until
	/// OnNetworkCallback_GetClearedDungeonIDs broadcasts OnReadyState and OnReadyState switches to
	/// READY.
	/// </summary>
	private IEnumerator OnState_LOGIN()
	{
		downloadState.Set(string.Format(Localization.instance.Get("UI_LABEL_UPDATE_LOGIN"), 8, 8), 1f);
		NetworkManager.Instance.Call(OnNetworkCallback_Login, "LoginService.login", NetworkManager.Instance.ServerProperty.GlobalSessionID, Root.Instance.ChannelUserID, Root.Instance.buildSettings.storeType.ToString().ToLower(), Root.Instance.GetLanguage(), Root.Instance.buildSettings.bundleVersion, DatabaseHelper.dataVersion, Root.Instance.JaldaRexAuthData, Root.Instance.ServerID, Root.Instance.BranchCode, "buildDate(" + Root.Instance.buildSettings.buildDate + ")", DeviceHelper.deviceModel(), Root.Instance.JaldaRexFBUID);
		while (IsNotChangedState)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Shows the touch prompt and adds a PlayTweenOnEnable to its label. Once another state is set,
	/// it waits one more frame and then ends the state machine.
	/// </summary>
	private IEnumerator OnState_READY()
	{
		Root.Instance.CommonUIManager.HideServerLoading();
		UIWindowManager.Instance.OnShowUIWindow("TouchScreen", true);
		downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_TOUCH"), 1f);
		if (downloadState.text != null)
		{
			downloadState.text.gameObject.AddComponent<PlayTweenOnEnable>();
		}
		while (IsNotChangedState)
		{
			yield return null;
		}
		yield return null;
		EndFSM();
	}

	/// <summary>
	/// Only waits for the state to change; it shows nothing itself.
	/// </summary>
	private IEnumerator OnState_ERROR()
	{
		while (IsNotChangedState)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Resets the bar to 0 with the label PATCH_DATA uses, whatever the current state.
	/// </summary>
	private void OnStartDownload(string path)
	{
		Debug.Log("OnStartDownload() + path : " + path);
		downloadState.Set(string.Format(Localization.instance.Get("UI_LABEL_UPDATE_DOWNLOADING"), 5, 8), 0f);
	}

	/// <summary>
	/// Acts on the file only in PATCH_DATA; in other states it only shows the completed label. The
	/// file is expected at persistentDataPath plus dataFileName, for example .../data_v12.bytes for
	/// ClientDataVersion 12. The old database is unloaded before the stream is read. A load
	/// exception shows a message whose button quits the application, and the state stays
	/// PATCH_DATA.
	/// </summary>
	private void OnCompletedDownload(string path)
	{
		Debug.Log("OnCompletedDownload() + path : " + path);
		downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_COMPLETED"), 1f);
		if (CurrentState != State.PATCH_DATA)
		{
			return;
		}
		string dataFilePath = Application.persistentDataPath + "/" + dataFileName;
		if (!System.IO.File.Exists(dataFilePath))
		{
			Debug.LogError(string.Format("File({0}) does not exist", dataFilePath));
			return;
		}
		FileStream file = new FileStream(dataFilePath, FileMode.Open, FileAccess.Read);
		StreamReader streamReader = new StreamReader(file, System.Text.Encoding.UTF8);
		try
		{
			DatabaseHelper.UnloadDatabase();
			GameHelper.LoadStreamDatabase(streamReader);
		}
		catch (Exception ex)
		{
			string message = string.Format(Localization.Localize("MSG_LOAD_DATA_ERROR"), DatabaseHelper.dataVersion);
			Debug.LogError(ex.Message);
			MessageBoxHelper.ShowMessageBox_OneButton(Localization.Localize("ALERT"), message, Localization.Localize("CONFIRM"), OnMessageBoxCallback_Exception);
			Debug.LogError(ex.StackTrace);
			return;
		}
		streamReader.Close();
		file.Close();
		Root.Instance.SetNewUserState(ENewUserState.CompletedPatchData);
		ChangeState(State.AUTH, false);
		// The text filter is refreshed after the switch to AUTH, once the new data is loaded.
		Root.Instance.OnRefreshTextFilter(Root.Instance.buildSettings.languageType);
	}

	private static void OnMessageBoxCallback_Exception(int buttonIndex, string data)
	{
		Application.Quit();
	}

	/// <summary>
	/// Reports the failure by state. In PATCH_ASSETBUNDLE the path goes to SetNewUserState with
	/// FailedDownload, and in PATCH_DATA a message box leads back to the title. In any other state
	/// the state name and path are joined, so AUTH with path a.bytes gives "AUTH:a.bytes". Only the
	/// PATCH_DATA case shows a box.
	/// </summary>
	private void OnFailedDownload(string path)
	{
		Debug.Log("OnFailedDownload() + path : " + path);
		downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_FAILED"), 0f);
		if (CurrentState == State.PATCH_ASSETBUNDLE)
		{
			Root.Instance.SetNewUserState(ENewUserState.FailedDownload, path);
		}
		else if (CurrentState == State.PATCH_DATA)
		{
			Root.Instance.SetNewUserState(ENewUserState.FailedPatchData);
			downloadState.Set(Localization.instance.Get("UI_LABEL_UPDATE_FAILED"), 0f);
			// The box names the file without its extension, for example data_v12 for
			// .../data_v12.bytes.
			string message = string.Format(Localization.Localize("MSG_FAILED_DOWNLOAD_GAMEDATA"), System.IO.Path.GetFileNameWithoutExtension(path));
			MessageBoxHelper.ShowMessageBoxKey_OneButton(Localization.Localize("ALERT"), message, Localization.Localize("CONFIRM"), OnMessageBoxCallback_GoTitle);
		}
		else
		{
			Root.Instance.SetNewUserState(ENewUserState.FailedDownload, CurrentState + ":" + path);
		}
	}

	private void OnMessageBoxCallback_GoTitle(int buttonIndex, string data)
	{
		NetworkManager.Instance.ReturnToIntro();
	}

	/// <summary>
	/// Stores the environment infos and then branches. While isStoreSubmission is true, the same
	/// request is sent again and isReviewServer is set, so each such reply triggers another call
	/// and nothing else here runs. Otherwise the text file download starts, and the mere presence
	/// of isAdmin, whatever its value, turns on the admin extras. patchType recommanded or force
	/// shows a patch prompt, and any other value goes to PATCH_ASSETBUNDLE.
	/// </summary>
	private void OnNetworkCallback_GetEnvironmentInfos(Hashtable result)
	{
		NetworkManager.Instance.ServerProperty.SettingEnvironmentInfos(result);
		// The cast unboxes, so isStoreSubmission must be present as a boxed bool; a missing key
		// yields null and the cast throws.
		if ((bool)result["isStoreSubmission"])
		{
			NetworkManager.Instance.Call(OnNetworkCallback_GetEnvironmentInfos, "GlobalService.getEnvironmentInfos", Root.Instance.ChannelUserID, Root.Instance.buildSettings.storeType.ToString().ToLower(), Root.Instance.GetLanguage(), Root.Instance.buildSettings.bundleVersion);
			NetworkManager.isReviewServer = true;
			return;
		}
		StartCoroutine(Localization.instance.DownloadCurrrentLocalTextFile());
		if (result.ContainsKey("isAdmin"))
		{
			Root.Instance.CreateLogCamera();
			PlayerPrefs.SetInt("LOG_CAMERA", 1);
		}
		Debug.SetDebug(result.ContainsKey("isAdmin"));
		if (Application.platform == RuntimePlatform.Android && Root.Instance.buildSettings.storeType == BuildSettings.StoreType.GooglePlay)
		{
			GFSDKManager.Instance.GoogleInAppInit();
		}
		string patchType = (string)result["patchType"];
		dataFileName = "data_v" + NetworkManager.Instance.ServerProperty.ClientDataVersion + ".bytes";
		Root.Instance.SetNewUserState(ENewUserState.GetEnvInfo);
		if (patchType.Equals("recommanded"))
		{
			MessageBoxHelper.ShowNativeMessageBoxKey_TwoButton("ALERT", "ERROR_SYSTEM_NEED_TO_PATCH_RECOMMANDED", "NO", "YES", OnMessageBox_Patch, "recommanded");
		}
		else if (patchType.Equals("force"))
		{
			MessageBoxHelper.ShowNativeMessageBoxKey_OneButton("ALERT", "ERROR_SYSTEM_NEED_TO_PATCH", "CONFIRM", OnMessageBox_Patch, "force");
		}
		else
		{
			ChangeState(State.PATCH_ASSETBUNDLE, false);
		}
	}

	/// <summary>
	/// Index 0 with data recommanded continues to PATCH_ASSETBUNDLE. Any other index, and every
	/// answer to the forced prompt, opens PatchClientUrl and leaves the state unchanged.
	/// </summary>
	private void OnMessageBox_Patch(int index, string data)
	{
		if (index == 0 && data == "recommanded")
		{
			ChangeState(State.PATCH_ASSETBUNDLE, false);
		}
		else
		{
			UnityEngine.Application.OpenURL(NetworkManager.Instance.ServerProperty.PatchClientUrl);
		}
	}

	/// <summary>
	/// Stores the account and session keys and starts the user-data chain with getGameExtraInfos. A
	/// null jaldaRexAuthData gives an empty JaldaRexUserNo.
	/// </summary>
	private void OnNetworkCallback_Login(Hashtable result)
	{
		if (result["jaldaRexAuthData"] != null)
		{
			Root.Instance.JaldaRexUserNo = result["jaldaRexAuthData"].ToString();
		}
		else
		{
			Root.Instance.JaldaRexUserNo = string.Empty;
		}
		Root.Instance.SetNewUserState(ENewUserState.CompeltedAccountLogin, string.Empty, Root.Instance.JaldaRexUserNo.ToString());
		// accountKey must arrive boxed as long. The inner cast unboxes and the outer cast narrows
		// unchecked, so 4294967297 becomes 1.
		NetworkManager.Instance.ServerProperty.AccountKey = (uint)(long)result["accountKey"];
		NetworkManager.Instance.ServerProperty.SessionKey = (string)result["sessionKey"];
		Root.Instance.CommonUIManager.ShowServerLoding();
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetGameExtraInfos, "GlobalService.getGameExtraInfos", Root.Instance.buildSettings.storeType.ToString().ToLower(), Root.Instance.GetLanguage(), Root.Instance.buildSettings.bundleVersion);
	}

	/// <summary>
	/// Creates UserInfo from the reply, so every later callback that reads Root.Instance.UserInfo
	/// must run after this one. isCreateUser is cleared here and remembered, so the roleCreate
	/// event fires once, after the next request has been sent.
	/// </summary>
	public static void OnNetworkCallback_LoginUser(Hashtable result)
	{
		bool send_event = false;
		if (Root.Instance.isCreateUser)
		{
			Root.Instance.isCreateUser = false;
			send_event = true;
		}
		Root.Instance.SetNewUserState(ENewUserState.CompeltedUserLogin);
		Root.Instance.UserInfo = new UserInfo(result);
		Root.Instance.UserInfo.ArenaRecord.totalMatchCount = (int)(long)result["totalMatchCount"];
		NetworkManager.ChatInterface.ChatManagerIP = NetworkManager.Instance.ServerProperty.ChatManagerServerIP;
		// The port is cast to short, and values above 32767 wrap: 40000 becomes -25536.
		NetworkManager.ChatInterface.ChatManagerPort = (short)NetworkManager.Instance.ServerProperty.ChatManagerServerPort;
		NetworkManager.BattleInterface.BattleManagerIP = NetworkManager.Instance.ServerProperty.BattleManagerServerIP;
		NetworkManager.BattleInterface.BattleManagerPort = (short)NetworkManager.Instance.ServerProperty.BattleManagerServerPort;
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetMyCharacters, "CharacterService.getMyCharacters");
		if (send_event)
		{
			GFSDKManager.Instance.SendEvent(GF_EVENT_TYPE.roleCreate);
		}
		GFSDKManager.Instance.FBInit();
	}

	/// <summary>
	/// Stores the extra infos first, then reads the three device signatures and sends them with
	/// loginUser.
	/// </summary>
	public static void OnNetworkCallback_GetGameExtraInfos(Hashtable result)
	{
		NetworkManager.Instance.ServerProperty.SettingGameExtraInfos(result);
		GFSDKManager.Instance.startGCM();
		string keySignature = DeviceHelper.GetKeySignature();
		string soSignature = DeviceHelper.GetSoSignature();
		string aPKSignature = DeviceHelper.GetAPKSignature();
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!Key signature = " + keySignature);
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!So signature = " + soSignature);
		Debug.LogWarning("!!!!!!!!!!!!!!!!!!!!APK signature = " + aPKSignature);
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_LoginUser, "UserService.loginUser", DeviceHelper.deviceModel(), keySignature, soSignature, aPKSignature);
	}

	/// <summary>
	/// Each of the following callbacks stores one part of its reply and sends the next request, so
	/// the order is fixed: characters, items, decks, nation skill, allies, completions, collection
	/// book, package shop, wheel rank, attendance, cleared dungeons.
	/// </summary>
	public static void OnNetworkCallback_GetMyCharacters(Hashtable result)
	{
		Root.Instance.UserInfo.SettingCharacterInfos((ArrayList)result["characters"]);
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetMyItems, "ItemService.getMyItems");
	}

	public static void OnNetworkCallback_GetMyItems(Hashtable result)
	{
		Root.Instance.UserInfo.SettingEquipItems((ArrayList)result["equipItems"]);
		Root.Instance.UserInfo.SettingMaterialItems((ArrayList)result["materials"]);
		// Decks are requested with UserInfo.Key, which exists only after
		// OnNetworkCallback_LoginUser.
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetMyDecks, "DeckService.getMyDecks", Root.Instance.UserInfo.Key);
	}

	public static void OnNetworkCallback_GetMyDecks(Hashtable result)
	{
		Root.Instance.UserInfo.SettingDeckInfos((ArrayList)result["decks"]);
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetNationSkill, "UserService.getNationSkill");
	}

	public static void OnNetworkCallback_GetNationSkill(Hashtable result)
	{
		Root.Instance.UserInfo.NationSkill = (Hashtable)result["nationSkill"];
		Root.Instance.UserInfo.InitializeOpenContentsFlag();
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetAllies, "AllyService.getMyAllies");
	}

	public static void OnNetworkCallback_GetAllies(Hashtable result)
	{
		Root.Instance.UserInfo.SettingAllies((ArrayList)result["allies"]);
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetCompletions, "CompletionService.getMyCompletions");
	}

	public static void OnNetworkCallback_GetCompletions(Hashtable result)
	{
		Root.Instance.UserInfo.SetCompletionByRows(result);
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetCollectionBook, "CollectionBookService.getMyCollectionBook");
	}

	public static void OnNetworkCallback_GetCollectionBook(Hashtable result)
	{
		Root.Instance.UserInfo.SettingBook(result);
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_PackageShop, "ShopService.getPackageShop");
	}

	/// <summary>
	/// Clears the stored packages before adding, so a repeated login keeps no older entries. Every
	/// field is parsed from its string form: a missing key yields null and ToString throws, and a
	/// bad number or date makes Parse throw. updateDateTime is parsed with the invariant culture
	/// and passed on as endDate.
	/// </summary>
	public static void OnNetworkCallback_PackageShop(Hashtable result)
	{
		Debug.Log(result.toJson().ToString());
		Root.Instance.ClearPackageItem();
		ArrayList packages = (ArrayList)result["packageShop"];
		for (int i = 0; i < packages.Count; i++)
		{
			Hashtable package = (Hashtable)packages[i];
			Debug.Log(package.toJson().ToString());
			uint packageShopID = uint.Parse(package["packageShopID"].ToString());
			uint packageRewardID = uint.Parse(package["packageRewardID"].ToString());
			uint packageShopKey = uint.Parse(package["packageShopKey"].ToString());
			int rebuyPeriod = int.Parse(package["rebuyPeriod"].ToString());
			int rebuyType = int.Parse(package["rebuyType"].ToString());
			DateTime endDate = DateTime.Parse(package["updateDateTime"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			Root.Instance.AddPackageItem(packageShopKey, packageShopID, packageRewardID, endDate, (EPackageShopRebuyType)rebuyType, rebuyPeriod);
		}
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetWheelOfDestinyRank, "GlobalService.getWheelOfDestinyRank", Root.Instance.UserInfo.Key);
	}

	/// <summary>
	/// Joins the completion ids from up to four checks into one semicolon-separated string and
	/// skips empty results. Example: login check 12, empty VIP benefit, cash back 15, no arena
	/// title and attendance 12 give 12;15;12, which then goes through CompletionHelper.Distinct.
	/// The payload is added before the attendance request is sent; with no ids, none is added.
	/// </summary>
	public static void OnNetworkCallback_GetWheelOfDestinyRank(Hashtable result)
	{
		Root.Instance.Destiny.SetRank(result);
		string completionIds = CompletionHelper.checkCompletion(ECompletionType.Login, "0", 1);
		string vipLevelBenefit = CompletionHelper.checkCompletion(ECompletionType.VipLevelBenefit, Root.Instance.UserInfo.VipLevel.ToString(), 1);
		if (vipLevelBenefit != string.Empty)
		{
			if (completionIds != string.Empty)
			{
				completionIds += ";";
			}
			completionIds += vipLevelBenefit;
		}
		// Cash back is checked only for a VIP level above 0, and the arena title only when it is
		// not 0.
		if (Root.Instance.UserInfo.VipLevel > 0)
		{
			string vipCashBack = CompletionHelper.checkCompletion(ECompletionType.VipCashBack, "0", 1);
			if (vipCashBack != string.Empty)
			{
				if (completionIds != string.Empty)
				{
					completionIds += ";";
				}
				completionIds += vipCashBack;
			}
		}
		string arenaTitle = ((Root.Instance.UserInfo.ArenaTitle != 0) ? CompletionHelper.checkCompletion(ECompletionType.ArenaTitle, Root.Instance.UserInfo.ArenaTitle.ToString(), 1) : string.Empty);
		if (arenaTitle != string.Empty)
		{
			if (completionIds != string.Empty)
			{
				completionIds += ";";
			}
			completionIds += arenaTitle;
		}
		string attendance = CompletionHelper.checkCompletion(ECompletionType.Attendance, "1", 1);
		if (attendance != string.Empty)
		{
			if (completionIds != string.Empty)
			{
				completionIds += ";";
			}
			completionIds += attendance;
		}
		if (completionIds != string.Empty)
		{
			completionIds = CompletionHelper.Distinct(completionIds);
			NetworkManager.Instance.AddPayload("checkCompletions", completionIds);
		}
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_Attendance, "UserService.attendance");
	}

	/// <summary>
	/// Every numeric field must arrive boxed as long. isUpdate 1 sets IsAttendanceCheck, and any
	/// other value clears it.
	/// </summary>
	public static void OnNetworkCallback_Attendance(Hashtable result)
	{
		int isUpdate = (int)(long)result["isUpdate"];
		int attendanceCount = (int)(long)result["attendanceCount"];
		Root.Instance.UserInfo.heroEventID = (int)(long)result["heroEventID"];
		Root.Instance.UserInfo.nextHeroEventID = (int)(long)result["nextHeroEventID"];
		Root.Instance.UserInfo.heroEventCount = (int)(long)result["heroEventCount"];
		Root.Instance.UserInfo.IsAttendanceCheck = isUpdate == 1;
		Root.Instance.UserInfo.AttendanceCount = attendanceCount;
		Root.Instance.UserInfo.ReturnCount = (int)(long)result["returnCount"];
		NetworkManager.Instance.CallWithoutProgressUI(OnNetworkCallback_GetClearedDungeonIDs, "DungeonService.getMyClearedDungeonIDs");
	}

	/// <summary>
	/// Last link of the chain: the broadcast reaches OnReadyState, which switches to READY and ends
	/// the LOGIN wait.
	/// </summary>
	public static void OnNetworkCallback_GetClearedDungeonIDs(Hashtable result)
	{
		GameDataManager.Instance.SettingClearedDungeonIDs(result);
		Messenger.Broadcast("OnReadyState");
	}
}
