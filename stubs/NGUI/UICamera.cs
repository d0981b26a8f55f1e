// Stands in for NGUI's UICamera: the UI camera and the state of the touch being handled. No input
// is read here; the host sends the event messages (OnClick, OnPress ...) to objects itself.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
		/// <summary>
		/// Set while a press has been held long enough to count as a long tap.
		/// </summary>
		public bool longTapStarted;
	}

	/// <summary>
	/// The touch whose event is being handled. There is only the one pointer, so it is never null.
	/// </summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>
	/// The camera of the UI that handles events: the last UICamera enabled.
	/// </summary>
	public static Camera currentCamera;

	public static GameObject selectedObject;

	void OnEnable()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null) currentCamera = cam;
	}
}
