// Stands in for NGUI's UISlider: a 0..1 value shown by stretching the foreground.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public Transform foreground;
	public Direction direction = Direction.Horizontal;
	/// <summary>
	/// Size of the foreground at a value of 1; taken from the foreground's scale when left zero.
	/// </summary>
	public Vector2 fullSize = Vector2.zero;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField] float rawValue = 1f;

	/// <summary>
	/// Setting a new value stretches the foreground and sends functionName to eventReceiver with the
	/// value.
	/// </summary>
	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (val == rawValue) return;

			rawValue = val;
			UpdateForeground();

			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Start()
	{
		UpdateForeground();
	}

	void UpdateForeground()
	{
		if (foreground == null) return;
		if (fullSize == Vector2.zero) fullSize = foreground.localScale;

		Vector3 scale = foreground.localScale;
		if (direction == Direction.Horizontal) scale.x = fullSize.x * rawValue;
		else scale.y = fullSize.y * rawValue;
		foreground.localScale = scale;
	}
}
