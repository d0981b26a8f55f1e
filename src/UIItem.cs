using UnityEngine;

/// <summary>
/// The item part of the character window, one page at a time (uiState: "Normal" the equipment and
/// inventory, "Enchant" the equipment enchant, "Jewel" its jewel sockets); uiItemExpBarState shows
/// the buttons ("Func") or the enchant exp ("Exp") under the item.
/// </summary>
public class UIItem : MonoBehaviour
{
	public enum State
	{
		Normal,
		Enchant,
		Jewel,
	}

	public XSUIState uiState;
	public XSUIState uiItemExpBarState;

	void OnEnable()
	{
		Messenger<State>.AddListener("OnChangeUIItemState", ChangeState);
		ChangeState(State.Normal);
	}

	void OnDisable()
	{
		Messenger<State>.RemoveListener("OnChangeUIItemState", ChangeState);
	}

	public void ChangeState(State state)
	{
		uiState.SetActive(state.ToString());
		uiItemExpBarState.SetActive(state == State.Enchant ? "Exp" : "Func");
	}

	void OnClickEnchantBack(GameObject go)
	{
		ChangeState(State.Normal);
	}
}
