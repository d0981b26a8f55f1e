/// <summary>
/// The Root of a scene started on its own for testing, without the logo and intro.
/// </summary>
public class LocalRoot : Root
{
	/// <summary>
	/// Null unless the running Root is a LocalRoot.
	/// </summary>
	public static new LocalRoot Instance
	{
		get { return instance as LocalRoot; }
	}
}
