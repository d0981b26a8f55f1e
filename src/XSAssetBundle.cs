using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One asset bundle: a named group of assets of one type, loaded from its downloaded file.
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
	public AssetBundle assetBundle;
	// How many times the bundle was asked for.
	public int refCount;
}
