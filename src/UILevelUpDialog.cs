using UnityEngine;

/// <summary>
/// The level-up popup: state shows the child of the kind of level ("User", "Vip") with its
/// "labelPrevLevel" and "labelCurrentLevel"; a tap closes it.
/// </summary>
public class UILevelUpDialog : MonoBehaviour
{
	public enum ELevelUp
	{
		User,
		Vip,
	}

	public XSUIState state;

	public void Set(ELevelUp type, int prevLevel, int currentLevel)
	{
		GameObject page = state.SetActive(type.ToString());
		page.transform.Search<UILabel>("labelPrevLevel").text = prevLevel.ToString();
		page.transform.Search<UILabel>("labelCurrentLevel").text = currentLevel.ToString();
	}

	void OnClick()
	{
		state.Reset();
		gameObject.SetActive(false);
	}
}
