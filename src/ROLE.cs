/// <summary>
/// The ROLE column of the character data: the value that marks a pet.
/// </summary>
public static class ROLE
{
	public const uint PET = 4;
}
