// Stands in for NGUI's UIButtonTween, with this game's doNotAutoRegister: plays this object's tweens
// on a click.
using AnimationOrTween;
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public Trigger trigger = Trigger.OnClick;
	public GameObject eventReceiver;
	/// <summary>
	/// Sent to eventReceiver with the last tween once all played tweens have finished. Null means no
	/// callback; an empty name asks UIManager to make one up.
	/// </summary>
	public string callWhenFinished;
	public bool doNotAutoRegister = false;

	int mActive = 0;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	/// <summary>
	/// Plays the tweens of this object forward or in reverse, unless the object is hidden.
	/// </summary>
	public void Play(bool forward)
	{
		if (!gameObject.activeInHierarchy) return;

		mActive = 0;
		foreach (UITweener tw in GetComponents<UITweener>())
		{
			tw.Play(forward);
			tw.onFinished = OnFinished;
			++mActive;
		}
	}

	void OnFinished(UITweener tween)
	{
		if (--mActive != 0) return;

		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, tween, SendMessageOptions.DontRequireReceiver);
		}
	}
}
