using System.Collections;
using UnityEngine;

/// <summary>
/// Moves between scenes and loads the UI scenes that other scenes add to themselves. It is
/// created on first use and lives across scene loads.
/// </summary>
public class SceneManager : MonoBehaviour
{
	const string CommonUIScene = "77.CommonUI";
	const string PlayUIScene = "77.PlayUI";
	const string ScenarioScene = "77.Scenario";

	/// <summary>
	/// The scene that failed to load its UI, or empty when the last load went well.
	/// </summary>
	public static string HasError = string.Empty;

	/// <summary>
	/// While set, Root does not report an app pause to the server.
	/// </summary>
	public static bool ShowPopup;

	static SceneManager instance;

	public static SceneManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[Manager] Scene");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<SceneManager>();
			}
			return instance;
		}
	}

	public string CurrentSceneName
	{
		get { return Application.loadedLevelName; }
	}

	public bool isBattleScene
	{
		get { return CurrentSceneName.StartsWith("10.") || CurrentSceneName.Contains("Battle"); }
	}

	public bool isBattleRaidScene
	{
		get { return isBattleScene && CurrentSceneName.Contains("Raid"); }
	}

	public bool IsLobby()
	{
		return CurrentSceneName.Contains("04.Lobby");
	}

	/// <summary>
	/// The open windows of the scene being left are saved first, so coming back can restore them.
	/// With isShowLoading the common loading screen covers the load.
	/// </summary>
	public void ChangeScene(string sceneName, bool isShowLoading = true)
	{
		Debug.Log("SceneManager::ChangeScene() " + sceneName);

		if (UIWindowManager.Instance != null)
		{
			UIWindowManager.Instance.SaveSceneWindow();
		}
		StartCoroutine(LoadScene(sceneName, isShowLoading));
	}

	IEnumerator LoadScene(string sceneName, bool isShowLoading)
	{
		GameObject loading = null;
		if (isShowLoading && Root.Instance.CommonUIManager != null && Root.Instance.CommonUIManager.sceneLoading != null)
		{
			loading = Root.Instance.CommonUIManager.sceneLoading.gameObject;
			loading.SetActive(true);
		}

		yield return Application.LoadLevelAsync(sceneName);

		if (loading != null)
		{
			loading.SetActive(false);
		}
	}

	/// <summary>
	/// Adds the common UI once; it then stays through every scene change.
	/// </summary>
	public IEnumerator LoadCommonUI()
	{
		HasError = string.Empty;
		if (Root.Instance.CommonUIManager != null)
			yield break;

		yield return Application.LoadLevelAdditiveAsync(CommonUIScene);

		if (Root.Instance.CommonUIManager == null)
		{
			HasError = CommonUIScene;
			Debug.LogError("SceneManager::LoadCommonUI() no [UI] Common in " + CommonUIScene);
			yield break;
		}
		DontDestroyOnLoad(Root.Instance.CommonUIManager.gameObject);
		if (Root.Instance.tutorialUIManager != null)
		{
			DontDestroyOnLoad(Root.Instance.tutorialUIManager.gameObject);
		}
	}

	/// <summary>
	/// Adds the battle UI ("[UI] Play") to the battle scene.
	/// </summary>
	public IEnumerator LoadPlayUI()
	{
		HasError = string.Empty;
		yield return Application.LoadLevelAdditiveAsync(PlayUIScene);

		if (Root.Instance.GetUIManager("[UI] Play") == null)
		{
			HasError = PlayUIScene;
			Debug.LogError("SceneManager::LoadPlayUI() no [UI] Play in " + PlayUIScene);
		}
	}

	/// <summary>
	/// Adds the scenario player over the current scene; it plays ScenarioRoot.scenarioEnumID.
	/// </summary>
	public IEnumerator LoadScenario()
	{
		yield return Application.LoadLevelAdditiveAsync(ScenarioScene);
	}
}
