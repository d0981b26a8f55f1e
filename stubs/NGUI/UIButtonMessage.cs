// Stands in for NGUI's UIButtonMessage, with this game's additions (long-tap trigger,
// doNotAutoRegister): on its trigger it sends functionName to target with its own object; a press
// sends OnPress(true), its release OnPress(false).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
		OnLongTap,
	}

	public GameObject target;
	public string functionName = string.Empty;
	public Trigger trigger = Trigger.OnClick;
	/// <summary>
	/// When set, UIManager leaves target and functionName as they are.
	/// </summary>
	public bool doNotAutoRegister = false;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void OnLongTap()
	{
		if (enabled && trigger == Trigger.OnLongTap) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;

		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
