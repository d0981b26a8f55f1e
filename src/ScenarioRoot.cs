using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of the scenario scene, added over the current scene: it plays the scripts of
/// scenarioEnumID one after another in its portrait window and removes itself after the last.
/// </summary>
public class ScenarioRoot : MonoBehaviour
{
	public static List<string> scenarioEnumID = new List<string>();

	public UIPortraitScript uiScript;

	int index = -1;

	void Start()
	{
		uiScript.callbackScriptEnd = OnScriptEnd;
		PlayNext();
	}

	void OnScriptEnd(string id)
	{
		PlayNext();
	}

	void PlayNext()
	{
		// An id without a script (the added-talk replay passes an empty one) is skipped; a script
		// without text closes the window at once, so the next one follows.
		while (++index < scenarioEnumID.Count)
		{
			if (DataLocalization.GetByEnumID(scenarioEnumID[index]) == null)
				continue;

			uiScript.gameObject.SetActive(true);
			uiScript.Set(scenarioEnumID[index]);
			if (uiScript.gameObject.activeSelf)
				return;
		}
		Destroy(gameObject);
	}
}
