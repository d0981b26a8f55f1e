/*
 * Plays a list of LobbyActorState animations in order on one AnimationPlayer, starting each state
 * when the time since Play reaches that state's randomized start time. Play is called from
 * OnEnable. It resets the index and timer, takes the first AnimationPlayer under actorTarget (or
 * under this object when actorTarget is unset), and rerolls every state's start time. Update then
 * starts at most one state per frame, and can deactivate the object once the last one has stopped
 * playing.
 */
using UnityEngine;

[System.Serializable]
public class AnimationPlayerController : MonoBehaviour
{
	public GameObject actorTarget;
	[HideInInspector]
	public AnimationPlayer player;
	public float randomTime = 0;
	public LobbyActorState[] states;

	private int index = 0;
	private float accumulateTime = 0;
	public bool ignoreTimescale = false;

	protected bool isPlayAnimation = false;
	public bool disableWhenFinished = true;

	void OnEnable()
	{
		Play();
	}

	void OnDisable()
	{
	}

	void Update()
	{
		if (player != null)
		{
			if (index < states.Length)
			{
				accumulateTime += Time.deltaTime;
				// accumulateTime is never reset between states, so each playTime counts from Play
				// rather than from the previous state: start times of 1 and 3 seconds start the
				// states 1 and 3 seconds after enabling.
				if (accumulateTime >= states[index].playTimeWithRandom)
				{
					player.PlayAnimaion(states[index].animation, false, !states[index].playOnce, true, true, true, false, 1f, ignoreTimescale);
					index++;

					isPlayAnimation = true;
				}
			}

			// Waits until every state has started and the last one has ended, so the object is not
			// disabled in the middle of the sequence.
			if (isPlayAnimation && disableWhenFinished && index >= states.Length && !player.isPlaying)
			{
                gameObject.SetActive(false);
            }
		}
	}

	public void Play()
	{
		index = 0;
		accumulateTime = 0;

		AnimationPlayer[] players;
		if (actorTarget != null)
			players = actorTarget.GetComponentsInChildren<AnimationPlayer>(true);
		else
			players = GetComponentsInChildren<AnimationPlayer>(true);

		// With no AnimationPlayer found, player keeps its earlier value; if that is null, Update
		// does nothing.
		if (players.Length > 0)
			player = players[0];

		for (int i = 0; i < states.Length; i++)
		{
			// The offset is drawn once per Play, so with playTime 5 and randomTime 2 the state
			// starts somewhere between 3 and 7 seconds in; a randomTime of zero or less gives
			// exactly playTime.
			states[i].playTimeWithRandom = states[i].playTime + (randomTime <= 0 ? 0 : Random.Range(-randomTime, randomTime));
		}

		isPlayAnimation = false;
	}
}
