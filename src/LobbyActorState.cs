using UnityEngine;

/// <summary>
/// One step of an AnimationPlayerController: the clip, whether it plays once, and its delay.
/// </summary>
[System.Serializable]
public class LobbyActorState
{
	public ECharAnimation animation;
	public bool playOnce;
	public float playTime;
	[HideInInspector]
	public float playTimeWithRandom;
}
