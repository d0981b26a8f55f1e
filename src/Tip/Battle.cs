/*
 * Battle kinds; Max sits after Error, so its value 7 equals their count.
 */
namespace Tip
{
	public enum Battle
	{
		Daily,
		Siege,
		Item,
		Wave,
		Single,
		Multi,
		Error,
		Max,
	}
}
