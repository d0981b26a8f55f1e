using UnityEngine;

/// <summary>
/// Plays a character's clips, each named after its ECharAnimation, on the Animation of the model it
/// sits on. moveBox is the part the clips move; it is null where the character stays in place.
/// </summary>
public class AnimationPlayer : MonoBehaviour
{
	public Transform moveBox;

	protected string current = string.Empty;

	public bool isPlaying
	{
		get { return animation != null && animation.IsPlaying(current); }
	}

	/// <summary>
	/// Stops what plays; with isPlayIdle the character then idles.
	/// </summary>
	public void Init(bool isPlayIdle = true)
	{
		current = string.Empty;
		if (animation != null)
			animation.Stop();

		if (isPlayIdle)
			PlayAnimaion(ECharAnimation.Idle, false, true);
	}

	/// <summary>
	/// The flags after isLoop are AnimationController.Play's; isReverse plays the clip from its end.
	/// </summary>
	public void PlayAnimaion(ECharAnimation anim, bool isReverse = false, bool isLoop = false, bool isPlayImmediate = true, bool isPlayNow = true, bool bForce = false, bool bBlend = true, float speed = 1f, bool ignoreTimeScale = false)
	{
		current = anim.ToString();
		AnimationController.Play(gameObject, current, isLoop, isPlayImmediate, isPlayNow, bForce, bBlend, speed, ignoreTimeScale);

		if (isReverse && animation != null && animation[current] != null)
		{
			animation[current].speed = -speed;
			animation[current].time = animation[current].length;
		}
	}
}
