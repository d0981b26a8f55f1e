using UnityEngine;

/// <summary>
/// A perspective camera of the lobby that zooms between two fields of view.
/// </summary>
public class PerspectiveCamera : MonoBehaviour
{
	public float zoomInFieldOfView = 50f;
	public float zoomOutFieldOfView = 60f;

	/// <summary>
	/// 0 is zoomed in, 1 zoomed out.
	/// </summary>
	public void Zoom(float value)
	{
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(zoomInFieldOfView, zoomOutFieldOfView, value);
	}
}
