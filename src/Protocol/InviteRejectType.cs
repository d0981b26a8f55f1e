/*
 * Reasons an invite is refused; None comes first, so its value is 0.
 */
namespace Protocol
{
	public enum InviteRejectType
	{
		None,
		StaminaNotEnough,
		CannotEnterDungeonByLimit,
		ItemFull,
	}
}
