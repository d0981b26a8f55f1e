/// <summary>
/// Stat kinds, with None as 0, then the AS_ values 1 to 7.
/// </summary>
public enum EAppliableStat
{
	None,
	AS_MinDamage,
	AS_MaxDamage,
	AS_AverDamage,
	AS_MaxHp,
	AS_Defence,
	AS_CHitChance,
	AS_CHitDamage,
}
