using System.Collections.Generic;

/// <summary>
/// One asset bundle: a named group of assets of one type, read from the Resources folder
/// "<type>/<name>".
/// </summary>
public class XSAssetBundle
{
	public enum Type
	{
		Texture,
		Audio,
	}

	public class Patch
	{
		/// <summary>
		/// The states before PrepareDownload are the preparing ones.
		/// </summary>
		public enum State
		{
			None,
			PrepareDownload,
			DownLoading,
			FailToPatch,
			CompletePatch,
		}
	}

	public string name;
	public Type type;
	public HashSet<string> assets = new HashSet<string>();
	// How many times the bundle was asked for.
	public int refCount;
}
