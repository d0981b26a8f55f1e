/// <summary>
/// Comparison kinds from All 0 through Range 4, in declared order.
/// </summary>
public enum EPackageShopConditionSignType
{
	All,
	Equal,
	Greater,
	Less,
	Range,
}
