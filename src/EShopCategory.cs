/// <summary>
/// None is 0, and the categories Character to PackageItem take 1 to 8.
/// </summary>
public enum EShopCategory
{
	None,
	Character,
	EquipItem,
	Stamina,
	PStamina,
	Gold,
	Cash,
	Nation,
	PackageItem,
}
