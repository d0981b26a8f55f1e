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

	/// <summary>
	/// The page that fits a defeat with the deck: 0 (more heroes from the shop) while a slot is
	/// empty, 2 (upgrade) when a hero can be upgraded, 1 (enchant) while a hero can be enchanted,
	/// otherwise 3 (nation skills).
	/// </summary>
	public static int GetIndex(DeckInfo deck)
	{
		CharInfo[] charInfos = deck.GetCharInfos();
		if (deck.GetCharInfoCount() < charInfos.Length)
			return 0;
		if (System.Array.Exists(charInfos, NavigateHelper.UpgradeIsPossibleCharacter))
			return 2;
		if (System.Array.Exists(charInfos, c => !c.IsMaxEnchant))
			return 1;
		return 3;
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
