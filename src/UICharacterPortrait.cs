using UnityEngine;

/// <summary>
/// One talker's portrait in a dialogue: activeState shows it speaking ("Active") or waiting
/// ("Deactive"), emotionState shows its face, one child per EPortraitEmotion.
/// </summary>
public class UICharacterPortrait : MonoBehaviour
{
	public XSUIState activeState;
	public XSUIState emotionState;

	public void SetEmotion(EPortraitEmotion emotion)
	{
		if (emotionState != null)
		{
			emotionState.SetActive(emotion.ToString());
		}
	}
}
