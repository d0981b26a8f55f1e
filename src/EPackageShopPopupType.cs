/// <summary>
/// LoginAndEnterShop is value 2, a separate member rather than a combination of the two before it.
/// </summary>
public enum EPackageShopPopupType
{
	Login,
	EnterShop,
	LoginAndEnterShop,
	EquipmentEnchant,
}
