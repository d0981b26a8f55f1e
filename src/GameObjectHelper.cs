using UnityEngine;

/// <summary>
/// Finding and changing objects in a hierarchy.
/// </summary>
public static class GameObjectHelper
{
	/// <summary>
	/// The first object named name in target and below it, depth first, inactive ones included;
	/// null when there is none. Also usable as transform.Search(name).
	/// </summary>
	public static Transform Search(this Transform target, string name)
	{
		if (target.name == name)
			return target;

		foreach (Transform child in target)
		{
			Transform result = Search(child, name);
			if (result != null)
				return result;
		}
		return null;
	}

	/// <summary>
	/// The T of the object Search finds; null when there is none or it has no T.
	/// </summary>
	public static T Search<T>(this Transform target, string name) where T : Component
	{
		Transform result = Search(target, name);
		return (result != null) ? result.GetComponent<T>() : null;
	}

	/// <summary>
	/// Shows or hides the object Search finds, if there is one.
	/// </summary>
	public static void SetActive(this Transform target, string name, bool active)
	{
		Transform result = Search(target, name);
		if (result != null)
			result.gameObject.SetActive(active);
	}

	public static void DestroyAllChild(GameObject parent)
	{
		foreach (Transform child in parent.transform)
		{
			Object.Destroy(child.gameObject);
		}
	}

	public static void ChangeLayersRecursively(GameObject target, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		foreach (Transform t in target.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = layer;
		}
	}
}
