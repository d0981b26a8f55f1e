// Stands in for NGUI's UIInput, with this game's onInputChanged: a text field shown through its
// label. Submit is what the Enter key does.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);
	public delegate void OnInputChanged(UIInput input);

	public UILabel label;
	public int maxChars = 0;
	public string defaultText = string.Empty;
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;
	public OnInputChanged onInputChanged;

	string mText = string.Empty;

	/// <summary>
	/// Setting the text keeps it within maxChars and shows it (or defaultText while it is empty and
	/// the field is not selected).
	/// </summary>
	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			UpdateLabel();
		}
	}

	public bool selected
	{
		get { return UICamera.selectedObject == gameObject; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (selected) UICamera.selectedObject = null;
			UpdateLabel();
		}
	}

	void Start()
	{
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label != null) label.text = (mText.Length == 0 && !selected) ? defaultText : mText;
	}

	/// <summary>
	/// Types the input into the field (onInputChanged hears of it), then submits it: onSubmit and
	/// functionName on eventReceiver (or this object) get the text, and the field loses focus.
	/// </summary>
	public void Submit(string input)
	{
		if (!enabled) return;

		selected = true;
		text = input;
		if (onInputChanged != null) onInputChanged(this);

		if (onSubmit != null) onSubmit(mText);
		GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
		receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		selected = false;
	}
}
