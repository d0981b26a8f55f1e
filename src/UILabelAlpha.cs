using UnityEngine;

/// <summary>
/// While enabled, fades the label in and out in the colour col.
/// </summary>
public class UILabelAlpha : MonoBehaviour
{
	public Color col = Color.white;
	public UILabel label;
	// Fades per second.
	public float speed = 1f;

	void Awake()
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
	}

	void Update()
	{
		if (label == null)
			return;

		Color color = col;
		color.a = Mathf.PingPong(Time.time * speed, 1f);
		label.color = color;
	}
}
