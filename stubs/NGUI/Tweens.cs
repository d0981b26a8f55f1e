// Stands in for NGUI's TweenPosition, TweenRotation, TweenColor and TweenAlpha (TweenRotation with
// this game's toForRotation).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>
/// Turns through the Euler angles between from and toForRotation, so a target below 0 or above
/// 360 degrees sets the way round.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 toForRotation;

	public Transform cachedTransform { get { return transform; } }

	protected override void OnUpdate(float factor, bool isFinished)
	{
		cachedTransform.localRotation = Quaternion.Euler(Vector3.Lerp(from, toForRotation, factor));
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, factor);
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, factor);
	}
}
