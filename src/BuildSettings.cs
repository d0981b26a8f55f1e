using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// How this build was made and where it connects, read from Resources/BuildSettings.
/// </summary>
public class BuildSettings
{
	/// <summary>
	/// Ordered from the developer's own servers to the live one.
	/// </summary>
	public enum ServerType
	{
		Developer,
		Test,
		Dev_GF,
		Dev2,
		Staging_GF,
		Production_GF,
	}

	public enum LanguageType
	{
		ko,
		zh_TW,
		en,
	}

	public enum StoreType
	{
		None,
		GooglePlay,
		MyCard,
	}

	public enum GameDataFrom
	{
		Local,
		Server,
	}

	public ServerType serverType;
	public LanguageType languageType;
	public StoreType storeType;
	public GameDataFrom gameDataFrom;
	public bool useAssetBundle;
	public bool encrypt;
	public string productName = string.Empty;
	public string bundleIdentifier = string.Empty;
	public string bundleVersion = string.Empty;
	public int bundleVersionCode;
	public string buildUser = string.Empty;
	public string buildDate = string.Empty;
	public string releaseFileName = string.Empty;
	// The config XML with the server list; when given, every server type starts from it, and
	// Root.LoadBuildSettings uses its fixed addresses only without it.
	public string configUrl = string.Empty;
	// Where the chat filter files Filter_<language>.txt are.
	public string filterUrl = string.Empty;

	/// <summary>
	/// Reads "field = value" lines; lines starting with "//" and unknown fields are skipped.
	/// </summary>
	public void LoadFromDefaultFileInResources()
	{
		TextAsset asset = Resources.Load("BuildSettings") as TextAsset;
		if (asset == null)
		{
			Debug.LogError("BuildSettings::LoadFromDefaultFileInResources() no Resources/BuildSettings");
			return;
		}

		foreach (string line in asset.text.Split('\n'))
		{
			int index = line.IndexOf('=');
			if (line.StartsWith("//") || index < 0)
				continue;

			FieldInfo field = GetType().GetField(line.Substring(0, index).Trim());
			if (field == null)
				continue;

			string value = line.Substring(index + 1).Trim();
			if (field.FieldType.IsEnum)
				field.SetValue(this, Enum.Parse(field.FieldType, value));
			else
				field.SetValue(this, Convert.ChangeType(value, field.FieldType));
		}

		NetworkManager.Instance.ServerProperty.ApiServerUrl = configUrl;
	}
}
