/*
 * Four difficulty tabs, valued 0 for Easy through 3 for VeryHard.
 */
namespace Tip
{
	public enum LODTab
	{
		Easy,
		Normal,
		Hard,
		VeryHard,
	}
}
