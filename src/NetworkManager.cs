using UnityEngine;
using System;
using System.Collections;
using System.Text;

/// <summary>
/// Game server calls and the chat and battle links. A call posts
/// {"method", "params", "accountKey", "sessionKey", "payload"} as JSON to ServerProperty.ApiServerUrl
/// and hands the reply's "result" to the callback; an "error" reply shows the error's message
/// instead (a user not made yet goes to character creation) and the callback is not called.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	private static NetworkManager instance;
	public static NetworkManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
				if (instance == null)
				{
					GameObject container = new GameObject("[Manager] Network");
					DontDestroyOnLoad(container);

					instance = container.AddComponent<NetworkManager>();
				}
			}

			return instance;
		}
	}

	public static ChatNetworkInterface ChatInterface { get; private set; }
	public static BattleNetworkInterface BattleInterface { get; private set; }
	public static bool isReviewServer;

	public ServerProperty ServerProperty { get; private set; }
	public ChatServer ChatServer { get; private set; }
	public BattleServer BattleServer { get; private set; }

	// Sent once, with the next call.
	private Hashtable payload = new Hashtable();

	public static void Enable()
	{
		Instance.enabled = true;
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		ServerProperty = new ServerProperty();
		ChatServer = new ChatServer();
		BattleServer = new BattleServer();

		ChatInterface = new ChatNetworkInterface();
		ChatInterface.Start();
		BattleInterface = new BattleNetworkInterface();
		BattleInterface.Start();
	}

	void Update()
	{
		ChatInterface.Update();
		BattleInterface.Update();
	}

	public void AddPayload(string key, object value)
	{
		payload[key] = value;
	}

	/// <summary> Shows the server-wait spinner and retries a failed connection once before asking. </summary>
	public void Call<T>(T callback, string method, params object[] args) where T : Delegate
	{
		StartCoroutine(Send(callback as Action<Hashtable>, null, method, args, true, 1));
	}

	/// <summary> errorCallback also gets the reply's "error" ({"code", "message"}). </summary>
	public void Call(Action<Hashtable> callback, Action<Hashtable> errorCallback, string method, params object[] args)
	{
		StartCoroutine(Send(callback, errorCallback, method, args, true, 1));
	}

	/// <summary> No spinner and no retry; a failed connection is only logged. </summary>
	public void CallNoRetry(Action<Hashtable> callback, string method, params object[] args)
	{
		StartCoroutine(Send(callback, null, method, args, false, 0));
	}

	public void CallWithoutProgressUI(Action<Hashtable> callback, string method, params object[] args)
	{
		StartCoroutine(Send(callback, null, method, args, false, 1));
	}

	private IEnumerator Send(Action<Hashtable> callback, Action<Hashtable> errorCallback, string method, object[] args, bool showProgress, int retryCount)
	{
		Hashtable request = new Hashtable();
		request["method"] = method;
		request["params"] = new ArrayList(args);
		request["accountKey"] = ServerProperty.AccountKey;
		request["sessionKey"] = ServerProperty.SessionKey;
		request["payload"] = payload;
		payload = new Hashtable();

		byte[] postData = Encoding.UTF8.GetBytes(MiniJSON.jsonEncode(request));

		if (showProgress && Root.Instance.CommonUIManager != null)
		{
			Root.Instance.CommonUIManager.ShowServerLoding();
		}

		WWW www = new WWW(ServerProperty.ApiServerUrl, postData);
		yield return www;
		for (int i = 0; i < retryCount && www.error != null; i++)
		{
			Debug.LogWarning(method + " retry : " + www.error);
			www = new WWW(ServerProperty.ApiServerUrl, postData);
			yield return www;
		}

		if (showProgress && Root.Instance.CommonUIManager != null)
		{
			Root.Instance.CommonUIManager.HideServerLoading();
		}

		if (www.error != null)
		{
			Debug.LogError(method + " : " + www.error);
			if (retryCount > 0)
			{
				MessageBoxHelper.ShowNativeMessageBox_TwoButton(Localization.Localize("ALERT")
									, www.error
									, Localization.Localize("CANCEL")
									, Localization.Localize("GO_TITLE")
									, OnMessageBox_Error
									, string.Empty);
			}
			yield break;
		}

		Hashtable reply = (Hashtable)MiniJSON.jsonDecode(www.text);
		if (reply.ContainsKey("error"))
		{
			Hashtable error = (Hashtable)reply["error"];
			Root.Instance.CommonUIManager.HideServerLoading();
			if (Convert.ToInt32(error["code"]) == (int)Protocol.ErrorCode.ERROR_NOTEXIST_USER)
			{
				Messenger.Broadcast("OnCreateNewCharacter");
			}
			else
			{
				ShowError(method, error);
			}
			if (errorCallback != null)
			{
				errorCallback(error);
			}
		}
		else
		{
			if (callback != null)
			{
				callback((Hashtable)reply["result"]);
			}
			// The completions sent as a payload come back beside the result.
			if (reply.ContainsKey("checkCompletions"))
			{
				CompletionHelper.OnNetworkCallback_CheckCompletions((Hashtable)reply["checkCompletions"]);
			}
		}
	}

	/// <summary>
	/// Logs the error and shows it; an expired session goes back to the title.
	/// </summary>
	private void ShowError(string method, Hashtable error)
	{
		int code = Convert.ToInt32(error["code"]);
		Debug.LogError(string.Format("{0} : error {1} {2}", method, code, error["message"]));

		MessageBox.buttonDelegate callback = null;
		if (code == (int)Protocol.ErrorCode.ERROR_SESSION_EXPIRED)
		{
			callback = OnMessageBox_GoTitle;
		}
		MessageBoxHelper.ShowErrorCode(code, (string)error["message"], callback);
	}

	void OnMessageBox_Error(int index, string data)
	{
		// Button 0 only closes the box, and any other button returns to the intro.
		if (index != 0)
		{
			ReturnToIntro();
		}
	}

	void OnMessageBox_GoTitle(int index, string data)
	{
		ReturnToIntro();
	}

	/// <summary> Ends the session: both links close, the server properties start over and the intro scene loads. </summary>
	public void ReturnToIntro()
	{
		ChatServer.Disconnect();
		BattleServer.Disconnect();

		ServerProperty = new ServerProperty();
		payload = new Hashtable();
		Root.Instance.UserInfo = null;

		SceneManager.Instance.ChangeScene("02.Intro", false);
	}

	// Called through Invoke by ChatNetworkInterface.
	public void OnChatDelayDisconnected()
	{
		ChatInterface.OnChatDelayDisconnected();
	}
}
