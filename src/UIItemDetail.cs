using UnityEngine;

/// <summary>
/// The item detail popup of the common UI; a tap on it closes it.
/// </summary>
public class UIItemDetail : MonoBehaviour
{
	void OnClick()
	{
		Root.Instance.CommonUIManager.OnHideItemDetail();
	}
}
