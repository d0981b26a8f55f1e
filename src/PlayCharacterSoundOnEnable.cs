using UnityEngine;

/// <summary>
/// Plays soundFileName (under the language's sound folder) each time the object is shown.
/// </summary>
public class PlayCharacterSoundOnEnable : MonoBehaviour
{
	public string soundFileName;
	public float delay;

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(soundFileName))
		{
			StartCoroutine(GameHelper.PlayCharacterSound(gameObject, ECharacterSoundType.Custom, null, soundFileName, delay));
		}
	}
}
