/*
 * Handles the achievement menu buttons. Back hides this menu, shows MainMenu and checks the bottom
 * menu's main button. Each of the other three finds the Mission panel under this object's parent,
 * sets its title label to a fixed string for that mission kind and shows it; when no UIMission is
 * found, nothing happens.
 */
using UnityEngine;

public class UIMenuAchievement : UIManager
{
	public override void Awake()
	{
		base.Awake();
	}

	private void OnClickBack(GameObject go)
	{
		Debug.Log("UIMenuAchievement::OnClickBack()");
		base.gameObject.SetActive(false);
		Root.Instance.GetUIManager("MainMenu").gameObject.SetActive(true);
		UIManager bottomMenu = Root.Instance.GetUIManager("BottomMenu");
		UICheckbox mainButton = bottomMenu.GetControlComponent<UICheckbox>("btnMain");
		mainButton.isChecked = true;
	}

	private void OnClickAchievement(GameObject go)
	{
		Debug.Log("UIMenuAchievement::OnClickAchievement()");
		// The panel is looked up under the parent on every click, so it must sit beside this menu
		// in the hierarchy.
		UIMission mission = GetControlGameObject("Mission", base.transform.parent.gameObject).GetComponent<UIMission>();
		if (!(mission == null))
		{
			mission.GetLabel("Title").text = "업적";
			mission.gameObject.SetActive(true);
		}
	}

	private void OnClickDailymission(GameObject go)
	{
		Debug.Log("UIMenuAchievement::OnClickDailymission()");
		UIMission mission = GetControlGameObject("Mission", base.transform.parent.gameObject).GetComponent<UIMission>();
		if (!(mission == null))
		{
			mission.GetLabel("Title").text = "일일미션";
			mission.gameObject.SetActive(true);
		}
	}

	private void OnClickWeeklymission(GameObject go)
	{
		Debug.Log("UIMenuAchievement::OnClickWeeklymission()");
		UIMission mission = GetControlGameObject("Mission", base.transform.parent.gameObject).GetComponent<UIMission>();
		if (!(mission == null))
		{
			mission.GetLabel("Title").text = "주간미션";
			mission.gameObject.SetActive(true);
		}
	}
}
