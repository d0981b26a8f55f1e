using UnityEngine;

/// <summary>
/// Makes character models from the view "Prefab/Character/<PREFAB_NAME of the actor>".
/// </summary>
public static class FactoryHelper
{
	public static GameObject CreateCharacter(uint id, GameObject parent)
	{
		string prefabName = DataActor.GetByID(id).GetPREFAB_NAME();
		GameObject prefab = Resources.Load("Prefab/Character/" + prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("FactoryHelper::CreateCharacter() no Prefab/Character/" + prefabName);
			return null;
		}

		GameObject character = Object.Instantiate(prefab) as GameObject;
		character.name = prefabName;
		Attach(character, parent);
		return character;
	}

	/// <summary>
	/// Puts the character into template, under its "Resize" object when it has one, hangs template
	/// under parent and moves it all to the layer.
	/// </summary>
	public static GameObject CreateUICharacter(uint id, GameObject parent, GameObject template, string layer)
	{
		Attach(template, parent);
		Transform resize = template.transform.Find("Resize");
		CreateCharacter(id, (resize != null) ? resize.gameObject : template);
		GameObjectHelper.ChangeLayersRecursively(template, layer);
		return template;
	}

	static void Attach(GameObject child, GameObject parent)
	{
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
	}
}
