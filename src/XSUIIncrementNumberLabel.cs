/*
 * Counts a UILabel's number from an initial to a final value over a duration. Setup shows the
 * start value and arms the count unless both ends are equal. Update then lerps each frame and
 * writes the final value once the elapsed time passes duration.
 */
using UnityEngine;

[AddComponentMenu("Renvanix/UI/IncrementNumberLabel")]
[RequireComponent(typeof(UILabel))]
public class XSUIIncrementNumberLabel : MonoBehaviour
{
	protected UILabel uiLabel;
	bool enable=false;
	float timeElapsed = 0f;

	public float duration = 1f;
	/// <summary>
	/// The "##" format prints an empty string for zero, which is why every write falls back to "0".
	/// </summary>
	string format = "##";

	public float initValue = 0f;
	public float finalValue = 0f;
	public float currentValue = 0f;
	
	public UILabel label{get {return GetComponent<UILabel>();}}

	void Awake()
	{
		uiLabel = GetComponent<UILabel>();
	}

	void Update()
	{
		if (enable==false)	return;

		timeElapsed += Time.deltaTime;

		if (timeElapsed > duration)
		{
			uiLabel.text = finalValue.ToString(format);
			if (uiLabel.text.Length <= 0)
				uiLabel.text = "0";
			enable = false;
		}
		else
		{
			// Example: init 0, final 200, duration 1.5 and 0.6 s elapsed give 80.
			currentValue = Mathf.Lerp(initValue, finalValue, timeElapsed / duration);
			uiLabel.text = currentValue.ToString(format);

			if (uiLabel.text.Length <= 0)
				uiLabel.text = "0";
		}
	}

	public void Setup(int init, int final, float duration = 1.5f, string format="##")
	{
		if (uiLabel == null) uiLabel = GetComponent<UILabel>();
		uiLabel.text = init.ToString(format);
		// Zero uses the default ToString because "##" would print nothing.
		if (init == 0) uiLabel.text = init.ToString();
		this.format = format;
		this.duration = duration;
		initValue = init;
		currentValue = init;
		finalValue = final;

		timeElapsed = 0f;

		if (init == final)
		{
			enable = false;
		}
		else
		{
			enable = true;
		}
	}
}
