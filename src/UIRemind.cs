using UnityEngine;

/// <summary>
/// The reminder popup of the common UI: state shows the child named after the reminder's Type; a
/// tap closes it.
/// </summary>
public class UIRemind : MonoBehaviour
{
	public enum Type
	{
	}

	public XSUIState state;

	public void Set(Type type)
	{
		state.SetActive(type.ToString());
	}

	void OnClick()
	{
		gameObject.SetActive(false);
	}
}
