using System;
using UnityEngine;

/// <summary>
/// Loads from Resources.
/// </summary>
public static class ResourceHelper
{
	public static UnityEngine.Object Load(string path)
	{
		return Resources.Load(path);
	}

	public static UnityEngine.Object Load(string path, Type type)
	{
		return Resources.Load(path, type);
	}

	/// <summary>
	/// With isInstantiate the loaded object is cloned into the scene and the clone is returned.
	/// </summary>
	public static UnityEngine.Object Load(string path, bool isInstantiate)
	{
		UnityEngine.Object asset = Resources.Load(path);
		if (asset == null || !isInstantiate)
			return asset;

		return UnityEngine.Object.Instantiate(asset);
	}

	/// <summary>
	/// The sound folder of a language, named like the text columns of the data (KOR, TWN).
	/// </summary>
	public static string Language2SoundDirectoryName(string language)
	{
		if (language == "zh_TW")
			return "TWN";
		return "KOR";
	}
}
