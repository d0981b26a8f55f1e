// Stands in for NGUI's SpringPanel: springs a panel's position to a target over the next frames,
// moving its clip area the other way so the view stays put while the content moves.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		bool finished = (after - target).sqrMagnitude < 0.01f;
		if (finished) after = target;

		UIDraggablePanel drag = GetComponent<UIDraggablePanel>();
		if (drag != null)
		{
			drag.MoveRelative(after - before);
		}
		else
		{
			t.localPosition = after;
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
			{
				Vector4 cr = panel.clipRange;
				cr.x -= after.x - before.x;
				cr.y -= after.y - before.y;
				panel.clipRange = cr;
			}
		}

		if (finished)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>
	/// Starts (or retargets) the spring on the object; the caller sets onFinished afterwards.
	/// </summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();

		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
