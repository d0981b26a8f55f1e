/// <summary>
/// Rebuy kinds in order: Once 0, Period 1, Monthly 2.
/// </summary>
public enum EPackageShopRebuyType
{
	Once,
	Period,
	Monthly,
}
