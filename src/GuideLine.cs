using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The steps of one guide: the object each step points at, in order. While the guide runs, a click
/// on a step's object also goes to the GuideState, which moves the guide on.
/// </summary>
public class GuideLine : MonoBehaviour
{
	public GameObject[] StepTarget;

	// The messages this line put on its targets; another line may share a target.
	List<UIButtonMessage> messages = new List<UIButtonMessage>();

	void OnEnable()
	{
		GuideState guideState = NGUITools.FindInParents<GuideState>(gameObject);
		foreach (GameObject target in StepTarget)
		{
			UIButtonMessage message = target.AddComponent<UIButtonMessage>();
			message.doNotAutoRegister = true;
			message.target = guideState.gameObject;
			message.functionName = "OnClickNextStep";
			messages.Add(message);
		}
	}

	void OnDisable()
	{
		foreach (UIButtonMessage message in messages)
			Destroy(message);
		messages.Clear();
	}

	public GameObject GetTarget(int step)
	{
		return (step >= 0 && step < StepTarget.Length) ? StepTarget[step] : null;
	}

	/// <summary>
	/// Only a click on the step's target, or inside it, moves the guide on.
	/// </summary>
	public bool AcceptGoNextStep(int step, GameObject go)
	{
		GameObject target = GetTarget(step);
		return target != null && go != null && (go == target || go.transform.IsChildOf(target.transform));
	}
}
