namespace Tip
{
	/// <summary>
	/// The order of the rating board's postings.
	/// </summary>
	public enum Order
	{
	}
}
