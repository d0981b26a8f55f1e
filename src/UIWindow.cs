using UnityEngine;

/// <summary>
/// Marks the root object of a window that UIWindowManager opens and closes; a window shown or
/// hidden by its own SetActive tells the manager as well.
/// </summary>
public class UIWindow : MonoBehaviour
{
	void OnEnable()
	{
		if (UIWindowManager.Instance != null)
		{
			UIWindowManager.Instance.OnEnableWindow(this);
		}
	}

	void OnDisable()
	{
		if (UIWindowManager.Instance != null)
		{
			UIWindowManager.Instance.OnDisableWindow(this);
		}
	}
}
