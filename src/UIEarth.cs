using UnityEngine;

/// <summary>
/// The globe of the world map: it turns while idle, and shows the marker of the selected region,
/// a child of regions named after it.
/// </summary>
public class UIEarth : MonoBehaviour
{
	public enum STATE
	{
		Idle,
		Selected,
	}

	public STATE state = STATE.Idle;
	public Transform regions;
	// Degrees a second while idle.
	public float rotateSpeed = 10f;

	public void SetState(STATE state, string name)
	{
		this.state = state;
		foreach (Transform region in regions)
		{
			region.gameObject.SetActive(state == STATE.Selected && region.name == name);
		}
	}

	void Update()
	{
		if (state == STATE.Idle)
		{
			transform.Rotate(0f, rotateSpeed * Time.deltaTime, 0f);
		}
	}
}
