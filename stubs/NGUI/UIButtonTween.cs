// Stands in for NGUI's UIButtonTween, with this game's doNotAutoRegister: plays the target's tweens
// on its trigger.
using AnimationOrTween;
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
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

	void OnHover(bool isOver)
	{
		if (enabled && (trigger == Trigger.OnHover || trigger == (isOver ? Trigger.OnHoverTrue : Trigger.OnHoverFalse)))
			Play(isOver);
	}

	void OnPress(bool isPressed)
	{
		if (enabled && (trigger == Trigger.OnPress || trigger == (isPressed ? Trigger.OnPressTrue : Trigger.OnPressFalse)))
			Play(isPressed);
	}

	/// <summary>
	/// Plays the tweens of tweenGroup on the target (and under it with includeChildren); forward
	/// follows playDirection, and Toggle turns each tween round.
	/// </summary>
	public void Play(bool forward)
	{
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		if (!go.activeInHierarchy)
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			go.SetActive(true);
		}

		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		if (playDirection == Direction.Reverse) forward = !forward;
		mActive = 0;

		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;

			if (ifDisabledOnPlay == EnableCondition.EnableThenPlay && !tw.gameObject.activeSelf) tw.gameObject.SetActive(true);

			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				if (resetOnPlay) tw.Reset();
				tw.Play(forward);
			}
			tw.onFinished = OnFinished;
			++mActive;
		}
	}

	void OnFinished(UITweener tween)
	{
		if (--mActive != 0) return;

		if ((disableWhenFinished == DisableCondition.DisableAfterForward && tween.direction == Direction.Forward)
			|| (disableWhenFinished == DisableCondition.DisableAfterReverse && tween.direction == Direction.Reverse))
		{
			((tweenTarget == null) ? gameObject : tweenTarget).SetActive(false);
		}

		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, tween, SendMessageOptions.DontRequireReceiver);
		}
	}
}
