/// <summary>
/// Reward kinds numbered 0 to 3: Gold, Character, Equipment, Material.
/// </summary>
public enum EBattleRewardType
{
	Gold,
	Character,
	Equipment,
	Material,
}
