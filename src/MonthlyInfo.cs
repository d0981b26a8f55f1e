using System;

/// <summary>
/// A monthly pass the player holds and until when it gives its daily reward.
/// </summary>
public class MonthlyInfo
{
	public uint id;
	public string rewardExpiredTime;
	public DateTime _rewardExpiredTime;

	public MonthlyInfo(uint id, string rewardExpiredTime)
	{
		this.id = id;
		this.rewardExpiredTime = rewardExpiredTime;
		_rewardExpiredTime = DateTime.Parse(rewardExpiredTime);
	}
}
