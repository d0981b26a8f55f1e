/// <summary>
/// None is 0, and the limit kinds Normal to Monthly take 1 to 8.
/// </summary>
public enum EShopLimitedType
{
	None,
	Normal,
	Rebuy,
	FreeRebuy,
	DailyRebuy,
	DailyFreeRebuy,
	RebuyVip,
	DailyRebuyVip,
	Monthly,
}
