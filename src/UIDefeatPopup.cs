using UnityEngine;

public class UIDefeatPopup : MonoBehaviour 
{
	public XSUIState state;

	protected int index;

	void OnEnable()
	{
		// The saved index picks which reason page is shown; state children are named by index.
		index = SettingPrefs.Instance.DEFEAT_POPUP_INDEX;

		state.SetActive(index.ToString());
	}

	void OnConfirm(GameObject go)
	{
		gameObject.SetActive(false);
	}

	void OnQuickMove(GameObject go)
	{
		Debug.LogError(index.ToString());
		// Already in the lobby, the popup just closes; otherwise the target windows are reserved
		// to open after the scene loads.
		if(!SceneManager.Instance.CurrentSceneName.Contains("04.Lobby"))
		{
			if(index == 0)
			{
				// Index 0 opens the shop, 1 and 2 the unit screen, and any other value the nation
				// skill screen.
				UIWindowManager.Instance.AddReservedEnableUIWindow(new string[]{"LobbyMain", "Shop"});
			}
			else if(index == 1 || index == 2)
			{
				UIWindowManager.Instance.AddReservedEnableUIWindow(new string[]{"LobbyMain", "Unit" });
			}
			else
			{
				UIWindowManager.Instance.AddReservedEnableUIWindow(new string[]{"LobbyMain", "NationSkillInfo" });
			}

			SceneManager.Instance.ChangeScene("04.Lobby", true);
		}

		gameObject.SetActive(false);
	}
}
