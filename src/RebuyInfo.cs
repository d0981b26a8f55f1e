using System;

/// <summary>
/// What the player has bought of one shop item: how often today, when it can be bought again and,
/// for a monthly pass, until when its rewards run.
/// </summary>
public class RebuyInfo
{
	/// <summary>
	/// When the daily rebuy counts were last reset.
	/// </summary>
	public static DateTime updateDate = DateTime.MinValue;

	public int rebuyCount;
	/// <summary>
	/// Null until the item is bought; _expiredTime holds the same time parsed.
	/// </summary>
	public string expiredTime;
	public DateTime _expiredTime;
	public string rewardExpiredTime;

	public static bool isFreeRebuy(DataShop data)
	{
		return data != null && (data.GetLIMITED_TYPE() == (uint)EShopLimitedType.FreeRebuy || data.GetLIMITED_TYPE() == (uint)EShopLimitedType.DailyFreeRebuy);
	}

	/// <summary>
	/// A free item whose wait has run out.
	/// </summary>
	public bool canBePurchasedForFree(uint shopID)
	{
		return isFreeRebuy(DataShop.GetByID(shopID)) && _expiredTime <= TimeHelper.GetServerCurrentTime();
	}
}
