// Stands in for NGUI's UICheckbox, with this game's additions (useClick, doNotAutoRegister, and the
// change message carrying the checkbox itself).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	/// <summary>
	/// Checkboxes under the same root form a radio group: checking one unchecks the others.
	/// </summary>
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public bool doNotAutoRegister = false;
	/// <summary>
	/// When false a click does not toggle the checkbox.
	/// </summary>
	public bool useClick = true;

	bool mChecked = true;
	bool mStarted = false;

	/// <summary>
	/// A checked radio button can only be unchecked by checking another, unless optionCanBeNone.
	/// </summary>
	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value);
		}
	}

	void Awake()
	{
		if (!mStarted) mChecked = startsChecked;
	}

	/// <summary>
	/// A radio button that starts checked unchecks the others of its group.
	/// </summary>
	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mChecked = startsChecked;
		if (mChecked) UncheckGroup();
	}

	void OnClick()
	{
		if (enabled && useClick) isChecked = !isChecked;
	}

	/// <summary>
	/// Before Start only the starting state is set; afterwards a change unchecks the radio
	/// siblings and sends functionName to eventReceiver (or this object) with the checkbox.
	/// </summary>
	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
			return;
		}
		if (mChecked == state) return;

		if (state) UncheckGroup();

		mChecked = state;

		GameObject receiver = (eventReceiver != null) ? eventReceiver : gameObject;
		if (!string.IsNullOrEmpty(functionName)) receiver.SendMessage(functionName, this, SendMessageOptions.DontRequireReceiver);
	}

	void UncheckGroup()
	{
		if (radioButtonRoot == null) return;
		foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
		{
			if (cb != this && cb.mChecked && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
		}
	}
}
