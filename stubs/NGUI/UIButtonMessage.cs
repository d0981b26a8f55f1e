// Stands in for NGUI's UIButtonMessage, with this game's additions (long-tap triggers,
// doNotAutoRegister): on its trigger it sends functionName to target with its own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
		OnLongTap,
		OnReleaseLongTap,
	}

	public GameObject target;
	public string functionName = string.Empty;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	/// <summary>
	/// When set, UIManager leaves target and functionName as they are.
	/// </summary>
	public bool doNotAutoRegister = false;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void OnHover(bool isOver)
	{
		if (enabled && trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut)) Send();
	}

	/// <summary>
	/// A release after a long tap counts as OnReleaseLongTap instead of OnRelease.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if (!enabled) return;

		Trigger t = isPressed ? Trigger.OnPress : (UICamera.currentTouch.longTapStarted ? Trigger.OnReleaseLongTap : Trigger.OnRelease);
		if (trigger == t) Send();
	}

	void OnLongTap()
	{
		if (enabled && trigger == Trigger.OnLongTap) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;

		if (includeChildren)
		{
			foreach (Transform t in target.GetComponentsInChildren<Transform>())
			{
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
