// Stands in for NGUI's Localization, with this game's addition DownloadCurrrentLocalTextFile.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
	static Localization mInstance;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null) mInstance = new Localization();
			return mInstance;
		}
	}

	/// <summary>
	/// Setting it loads the language file Resources/Localization/<name>: lines "KEY = text", the
	/// first '=' splits, "\n" in the text is a line break, blank lines and // comments are skipped.
	/// </summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = Resources.Load("Localization/" + value, typeof(TextAsset)) as TextAsset;

			if (asset == null)
			{
				Debug.LogWarning("Localization: no language file for " + value);
				return;
			}
			mLanguage = value;
			Load(asset.text);
		}
	}

	void Load(string text)
	{
		mDictionary.Clear();

		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;

			int eq = line.IndexOf('=');
			if (eq <= 0) continue;

			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// The text for the key, or the key itself when there is none.
	/// </summary>
	public string Get(string key)
	{
		string val;
		return (key != null && mDictionary.TryGetValue(key, out val)) ? val : key;
	}

	public static string Localize(string key)
	{
		return instance.Get(key);
	}

	/// <summary>
	/// Refreshes the current language's text. No download address for the text exists, so it is
	/// read again from Resources.
	/// </summary>
	public IEnumerator DownloadCurrrentLocalTextFile()
	{
		if (!string.IsNullOrEmpty(mLanguage)) currentLanguage = mLanguage;
		yield return null;
	}
}
