/// <summary>
/// Max is 4 and sits between Accessory and Ruby, so Ruby starts at 5.
/// </summary>
public enum EEquipItemType
{
	None,
	Weapon,
	Armor,
	Accessory,
	Max,
	Ruby,
	Sapphire,
	Topaz,
}
