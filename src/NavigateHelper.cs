/// <summary>
/// Whether something can be improved now, for the hint marks on the menus.
/// </summary>
public static class NavigateHelper
{
	const int basicSlotCount = 3;

	/// <summary>
	/// The equipment has a next step, is fully enchanted and the player has the gold for it.
	/// </summary>
	public static bool UpgradeIsPossibleOneDepth(uint equipID, int enchantCount)
	{
		DataEquipment data = DataEquipment.GetByID(equipID);
		if (data == null || data.GetUPGRADE_ITEM_ID() == null)
			return false;

		return enchantCount >= EquipItem.s_enchant(data.GetLEVEL(), int.MaxValue) &&
			Root.Instance.UserInfo.Gold >= GameHelper.GetPriceOfUpgradeMaterial(equipID);
	}

	/// <summary>
	/// The player has an unequipped item of that type.
	/// </summary>
	public static bool EquipPossible(EEquipItemType type)
	{
		foreach (InvenItem item in Root.Instance.UserInfo.GetDontEquipedItemList())
		{
			if (item.isEquipment && item.GetTYPE() == (uint)type)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The character is at its last level and enchant and has a next grade.
	/// </summary>
	public static bool UpgradeIsPossibleCharacter(CharInfo info)
	{
		return info.IsMaxLevel && info.IsMaxEnchant && info.CharacterData.GetUPGRADE_CHAR_ID() != null;
	}

	/// <summary>
	/// An equipped item can be upgraded, or an open empty slot can be filled.
	/// </summary>
	public static bool UpgradeIsPossibleCharacterEquip(CharInfo info)
	{
		for (int slot = 0; slot < basicSlotCount * 2; ++slot)
		{
			// Extension slots 3-5 count once the character opened them.
			if (slot >= basicSlotCount && !info.IsOpenEquipmentSlot(slot - basicSlotCount))
				continue;

			EquipItem item = Root.Instance.UserInfo.GetEquipItemByCharacterKey(info.Key, slot);
			if (item != null ? UpgradeIsPossibleOneDepth(item.id, item.EnchantCount) : EquipPossible((EEquipItemType)(slot % basicSlotCount + 1)))
				return true;
		}
		return false;
	}

	/// <summary>
	/// A learned nation skill is below the player's level, or the next one is open at it.
	/// </summary>
	public static bool UpgradeIsPossibleNationSkill()
	{
		UserInfo user = Root.Instance.UserInfo;
		int minLevel = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "nationSkillMinUserLevel");
		int step = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "nationSkillUserLevelStep");
		if (step <= 0)
			return false;

		for (int index = 0; minLevel + index * step <= user.NationSkillUserLevel; ++index)
		{
			if (user.GetNationSkillLevelByIndex(index) < user.Level)
				return true;
		}

		int nextLevel = (user.NationSkillUserLevel < minLevel) ? minLevel : user.NationSkillUserLevel + step;
		return nextLevel <= user.Level;
	}
}
