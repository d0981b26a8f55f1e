/// <summary>
/// Condition kinds: None 0, LastDungeonID 1, VipLevel 2.
/// </summary>
public enum EPackageShopConditionType
{
	None,
	LastDungeonID,
	VipLevel,
}
