// Stands in for NGUI's UIForwardEvents, with this game's ForwardMessage: the wrapper of a forwarded
// event and its argument.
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
}
