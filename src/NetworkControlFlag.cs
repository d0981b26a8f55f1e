/// <summary>
/// Bits of a refresh flag that tell what to update.
/// </summary>
public enum NetworkControlFlag
{
	// The navigation marks of the menus.
	OPTION_NAVIGATE = 1 << 0,
}
