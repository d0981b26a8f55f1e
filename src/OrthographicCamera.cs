using UnityEngine;

/// <summary>
/// An orthographic camera of the lobby that zooms between two sizes.
/// </summary>
public class OrthographicCamera : MonoBehaviour
{
	public float zoomInSize = 2f;
	public float zoomOutSize = 3f;

	/// <summary>
	/// 0 is zoomed in, 1 zoomed out.
	/// </summary>
	public void Zoom(float value)
	{
		GetComponent<Camera>().orthographicSize = Mathf.Lerp(zoomInSize, zoomOutSize, value);
	}
}
