using UnityEngine;

/// <summary>
/// Shows one of its child objects at a time: each child is a state, named after it.
/// </summary>
public class XSUIState : MonoBehaviour
{
	/// <summary>
	/// Makes the child of that name the only active one and returns it; a name no child has
	/// (string.Empty too) leaves none active and returns null.
	/// </summary>
	public GameObject SetActive(string stateName)
	{
		GameObject active = null;
		foreach (Transform child in transform)
		{
			bool isActive = (active == null && child.name == stateName);
			child.gameObject.SetActive(isActive);
			if (isActive)
			{
				active = child.gameObject;
			}
		}
		return active;
	}

	/// <summary>
	/// The active state, or null.
	/// </summary>
	public GameObject GetActive()
	{
		foreach (Transform child in transform)
		{
			if (child.gameObject.activeSelf)
				return child.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Turns every state off, so the next SetActive enables its state again even if it was on.
	/// </summary>
	public void Reset()
	{
		SetActive(string.Empty);
	}
}
