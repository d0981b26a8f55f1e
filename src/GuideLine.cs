using UnityEngine;

/// <summary>
/// The steps of one guide: the object each step points at, in order.
/// </summary>
public class GuideLine : MonoBehaviour
{
	public GameObject[] StepTarget;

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
