/*
 * Lets the player pick a display language from a group of checkboxes and apply it after a
 * confirmation box. OnEnable resets the pending choice to the build's language and checks the
 * matching box. OnCheckedSelectLanguage updates the pending choice. OnClickConfirmPopup asks for
 * confirmation only when the choice differs. The callback either saves the choice, refreshes text
 * and returns to the intro, or discards it.
 */
using UnityEngine;

public class ChangeLocalizationPopup : MonoBehaviour
{
	public GameObject[] checkBoxs;

	BuildSettings.LanguageType changeLanguage;


	void OnEnable()
	{
		// The pending choice always starts from the build setting, not from any earlier
		// unconfirmed pick.
		changeLanguage = Root.Instance.buildSettings.languageType;
		
		for (int i = 0; i < checkBoxs.Length; ++i)
			checkBoxs[i].SetActive(false);

		DataLocalization dataState = DataLocalization.GetByEnumID("LOCALIZATION_STATE");
		// Only entries 0 and 2 can be shown here: 0 needs the Korean state "ON" plus a positive
		// LOG_CAMERA pref, and 2 needs the Taiwan state "ON".
		if (dataState.GetKOR() == "ON" && PlayerPrefs.GetInt("LOG_CAMERA") > 0)
			checkBoxs[0].SetActive(true);
		if (dataState.GetTWN() == "ON") checkBoxs[2].SetActive(true);
		
		// Checkbox objects are named "btn" plus the enum name, which is the same convention
		// OnCheckedSelectLanguage strips back off.
		UICheckbox checkbox = GameObjectHelper.Search(transform, "btn" + changeLanguage.ToString()).GetComponent<UICheckbox>();
		// The flag is lifted only while forcing this box on, then restored so the group again
		// keeps a box checked.
		checkbox.optionCanBeNone = true;
		checkbox.isChecked = true;
		checkbox.optionCanBeNone = false;
	}
	
	void OnClickConfirmPopup(GameObject go)
	{

		if (go.transform.parent.name == "Localization")
		{
			// The warning appears only for a real change; in every case the popup closes on the
			// next line.
			if (changeLanguage != Root.Instance.buildSettings.languageType)
				MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", "MSG_OPTION_CHANGE_WARNING", "CANCEL", "CONFIRM", OnMessageBoxCallback_ReternToIntro, string.Empty);
		}
		
		gameObject.SetActive(false);
	}
	
	void OnCheckedSelectLanguage(UICheckbox checkbox)
	{
		if (checkbox.isChecked)
		{
			string languageText = checkbox.name.Replace("btn", string.Empty);
			// The object name minus "btn" is parsed as a LanguageType, with zh_TW's name passed as
			// the third argument.
			changeLanguage = (BuildSettings.LanguageType)EnumHelper.EnumValue(typeof(BuildSettings.LanguageType), languageText, BuildSettings.LanguageType.zh_TW.ToString());
		}
	}
	
	void OnMessageBoxCallback_ReternToIntro(int buttonIndex, string data)
	{
		// Index 1 is the second button, labelled CONFIRM in the call above; any other index
		// restores the build language.
		if (buttonIndex == 1)
		{
			gameObject.SetActive(false);

			SettingPrefs.Instance.LANGUAGE = changeLanguage;
			// AdminLanguage is true only when the saved language is Korean.
			Root.AdminLanguage = SettingPrefs.Instance.LANGUAGE == BuildSettings.LanguageType.ko;
			Root.Instance.CommonUIManager.RefreshLabels();
			Root.Instance.OnRefreshTextFilter(changeLanguage);
			NetworkManager.Instance.ReturnToIntro();
		}
		else
		{
			changeLanguage = Root.Instance.buildSettings.languageType;
		}
	}
}
