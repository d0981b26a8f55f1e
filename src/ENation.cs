/// <summary>
/// None is 0, and the five nations take 1 to 5 in order.
/// </summary>
public enum ENation
{
	None,
	Green,
	SaintWest,
	Marinos,
	Estoris,
	Wasted,
}
