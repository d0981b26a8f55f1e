using UnityEngine;

/// <summary>
/// A UISlider that fills from one value to another over duration seconds when played.
/// </summary>
public class XSUIAnimatedSlider : MonoBehaviour
{
	public UISlider slider;
	public float duration = 1f;

	float from;
	float to;
	float elapsed;
	bool isPlaying;

	/// <summary>
	/// Shows current out of max; Play then fills up to target out of max.
	/// </summary>
	public void Setup(int current, int max, int target)
	{
		if (slider == null)
		{
			slider = GetComponent<UISlider>();
		}
		from = (max > 0) ? (float)current / max : 0f;
		to = (max > 0) ? (float)target / max : 0f;
		isPlaying = false;
		slider.sliderValue = from;
	}

	public void Play()
	{
		elapsed = 0f;
		isPlaying = true;
	}

	void Update()
	{
		if (!isPlaying)
			return;

		elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(elapsed / duration);
		slider.sliderValue = Mathf.Lerp(from, to, t);
		isPlaying = (t < 1f);
	}
}
