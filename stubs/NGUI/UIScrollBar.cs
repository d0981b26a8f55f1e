// Stands in for NGUI's UIScrollBar: the position and size of a draggable panel's bar.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	/// <summary>
	/// 0 at the start of the content, 1 at its end.
	/// </summary>
	public float scrollValue = 0f;
	/// <summary>
	/// The share of the content in view.
	/// </summary>
	public float barSize = 1f;
	public OnDragFinished onDragFinished;
}
