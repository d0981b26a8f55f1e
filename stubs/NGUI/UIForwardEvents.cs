// Stands in for NGUI's UIForwardEvents, with this game's ForwardMessage: passes this object's events
// on to target, each wrapped with its argument.
using UnityEngine;

public class UIForwardEvents : MonoBehaviour
{
	public class ForwardMessage
	{
		/// <summary>
		/// The event's argument, e.g. the drag delta.
		/// </summary>
		public object action;
	}

	public GameObject target;
	public bool onDrag;

	void OnDrag(Vector2 delta)
	{
		if (!onDrag || target == null) return;

		ForwardMessage msg = new ForwardMessage();
		msg.action = delta;
		target.SendMessage("OnDrag", msg, SendMessageOptions.DontRequireReceiver);
	}
}
