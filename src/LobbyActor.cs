using UnityEngine;

/// <summary>
/// A character shown in the lobby: plays an action once, then idles.
/// </summary>
public class LobbyActor : MonoBehaviour
{
	/// <summary>
	/// Each action is the clip of the same name.
	/// </summary>
	public enum Action
	{
		None,
		Summon01,
		Summon02,
		Summon03,
	}

	public Action state;
	public uint characterID;
	public Transform prefab;

	[HideInInspector]
	public Transform cachedTransform;
	[HideInInspector]
	public AnimationPlayer anim;

	void Awake()
	{
		cachedTransform = transform;
		Init();
	}

	/// <summary>
	/// Finds the model's player; the model is created under this object after it wakes.
	/// </summary>
	public void Init()
	{
		anim = GetComponentInChildren<AnimationPlayer>(true);
	}

	public void PlayState(Action action)
	{
		state = action;
		if (anim != null)
			AnimationController.Play(anim.gameObject, action.ToString(), false, true, true, true);
	}

	void Update()
	{
		if (state == Action.None || anim == null || anim.animation == null)
			return;

		if (anim.animation.IsPlaying(state.ToString()) == false)
		{
			state = Action.None;
			anim.PlayAnimaion(ECharAnimation.Idle, false, true);
		}
	}
}
