/// <summary>
/// Reward states numbered 0 to 2, from NOT_GAIN to COMPLETE_RECEIVED.
/// </summary>
public enum ECompletionRewardState
{
	NOT_GAIN,
	WaitForReward,
	COMPLETE_RECEIVED,
}
