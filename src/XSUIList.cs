using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of items made from itemPrefab under the UIGrid of this object.
/// </summary>
public class XSUIList : MonoBehaviour
{
	public delegate void CallbackType();

	public GameObject itemPrefab;
	// The grid is laid out again in the next LateUpdate, then repositionCallback runs.
	public bool repositionOnLateUpdate;
	public CallbackType repositionCallback;

	List<GameObject> items = new List<GameObject>();

	/// <summary>
	/// Adds an item named name at the end. The item's messages go to listener: through its
	/// UIManager when it has one, else through its buttons.
	/// </summary>
	public GameObject AddItem(string name, GameObject listener = null)
	{
		GameObject item = Instantiate(itemPrefab) as GameObject;
		item.name = name;
		item.transform.parent = transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		item.SetActive(true);

		if (listener != null)
		{
			UIManager manager = item.GetComponent<UIManager>();
			if (manager != null)
			{
				manager.Listener = listener;
			}
			else
			{
				foreach (UIButtonMessage button in item.GetComponentsInChildren<UIButtonMessage>(true))
				{
					if (!button.doNotAutoRegister)
						button.target = listener;
				}
			}
		}

		items.Add(item);
		return item;
	}

	public void ClearItems()
	{
		foreach (GameObject item in items)
		{
			DestroyItem(item);
		}
		items.Clear();
	}

	public void RemoveItem(int index)
	{
		DestroyItem(items[index]);
		items.RemoveAt(index);
	}

	public int GetItemCount()
	{
		return items.Count;
	}

	public GameObject GetItemByIndex(int index)
	{
		return items[index];
	}

	public GameObject GetItemByName(string name)
	{
		return items.Find(item => item.name == name);
	}

	public void OnReposition()
	{
		UIGrid grid = GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
		if (repositionCallback != null)
		{
			repositionCallback();
		}
	}

	void LateUpdate()
	{
		if (repositionOnLateUpdate)
		{
			repositionOnLateUpdate = false;
			OnReposition();
		}
	}

	// Taken out of the grid at once, as Destroy only happens at the end of the frame.
	void DestroyItem(GameObject item)
	{
		item.transform.parent = null;
		Destroy(item);
	}
}
