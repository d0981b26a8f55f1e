/// <summary>
/// Declares no members; any value comes from a cast or the default 0.
/// </summary>
public enum EEnchantSuccessType
{
}
