/// <summary>
/// Grades D to U are 0 to 7; COUNT, 8, is their number.
/// </summary>
public enum EGrade
{
	D,
	C,
	B,
	A,
	S,
	SS,
	SSS,
	U,
	COUNT,
}
