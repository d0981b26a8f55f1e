/// <summary>
/// A character's fighting values as the screens show and sort them: a base that grows with grade
/// and level, raised by enchanting and by each equipped item that applies the stat.
/// </summary>
public static class StatHelper
{
	const float valuePerLevel = 10f;
	const float enchantRate = 0.05f;
	const int equipmentSlotCount = 6;

	/// <summary>
	/// Critical stats are percentages; isSigned puts "+" before a positive value.
	/// </summary>
	public static string statToString(float value, EAppliableStat stat, bool isSigned)
	{
		string text = (stat == EAppliableStat.AS_CHitChance || stat == EAppliableStat.AS_CHitDamage) ? value.ToString("0.#") + "%" : ((int)value).ToString();
		return (isSigned && value > 0f) ? "+" + text : text;
	}

	public static float damagePerSecond(CharInfo info, bool isEquipment, bool isEnchant)
	{
		return Calculate(info, isEquipment, isEnchant, EAppliableStat.AS_MinDamage, EAppliableStat.AS_MaxDamage, EAppliableStat.AS_AverDamage);
	}

	public static float expectDefence(CharInfo info, bool isEquipment, bool isEnchant)
	{
		return Calculate(info, isEquipment, isEnchant, EAppliableStat.AS_MaxHp, EAppliableStat.AS_Defence);
	}

	// An equipped item adds its level's worth for each of the stats it applies.
	static float Calculate(CharInfo info, bool isEquipment, bool isEnchant, params EAppliableStat[] stats)
	{
		float value = (info.CharacterData.GetGRADE() + 1) * info.Level * valuePerLevel;
		if (isEnchant)
		{
			value *= 1f + info.LvEnchant * enchantRate;
		}
		if (isEquipment)
		{
			for (int slot = 0; slot < equipmentSlotCount; ++slot)
			{
				EquipItem item = info.GetEquipItemBySlotNo(slot);
				if (item == null)
					continue;

				for (int i = 0; i < item.data.GetAPPLY_STATCount(); ++i)
				{
					if (System.Array.IndexOf(stats, (EAppliableStat)item.data.GetAPPLY_STAT(i)) >= 0)
					{
						value += item.GetLEVEL() * valuePerLevel;
					}
				}
			}
		}
		return value;
	}
}
