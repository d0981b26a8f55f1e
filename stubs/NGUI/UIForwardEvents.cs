// Stands in for NGUI's UIForwardEvents, with this game's ForwardMessage: the events it is set to
// forward go on to its target, each wrapped with its argument.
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
	public bool onDrag = false;

	void OnDrag(Vector2 delta)
	{
		if (onDrag && target != null)
			target.SendMessage("OnDrag", new ForwardMessage { action = delta }, SendMessageOptions.DontRequireReceiver);
	}
}
