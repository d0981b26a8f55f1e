/// <summary>
/// Eight directions listed counterclockwise from North, valued 0 to 7.
/// </summary>
public enum EDirection8
{
	North,
	NorthWest,
	West,
	WestSouth,
	South,
	SouthEast,
	East,
	EastNorth,
}
