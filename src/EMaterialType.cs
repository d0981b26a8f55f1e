/// <summary>
/// Eight material kinds numbered 0 to 7, with Equipment first.
/// </summary>
public enum EMaterialType
{
	Equipment,
	Character,
	Skill,
	EquipmentPotion,
	CharacterPotion,
	DungeonTicket,
	Antiquity,
	EventMaterial,
}
