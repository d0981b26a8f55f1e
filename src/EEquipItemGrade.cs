/// <summary>
/// Six equipment grades, from Normal 0 to Legendary 5.
/// </summary>
public enum EEquipItemGrade
{
	Normal,
	Magic,
	Rare,
	Hero,
	Legend,
	Legendary,
}
