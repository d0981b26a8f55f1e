using UnityEngine;

/// <summary>
/// Plays the tweens of this object from the start each time it is enabled.
/// </summary>
public class PlayTweenOnEnable : MonoBehaviour
{
	void OnEnable()
	{
		foreach (UITweener tween in GetComponents<UITweener>())
		{
			tween.Reset();
			tween.Play(true);
		}
	}

	public void Reset()
	{
		foreach (UITweener tween in GetComponents<UITweener>())
		{
			tween.Reset();
		}
	}
}
