using System;
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public class SettingPrefs
{
	static SettingPrefs instance;

	public static SettingPrefs Instance
	{
		get
		{
			if (instance == null)
				instance = new SettingPrefs();
			return instance;
		}
	}

	static readonly string[] keys =
	{
		"LANGUAGE", "BGM_RATIO", "FX_RATIO", "PUSH_ALARM", "LOCAL_PUSH_ALARM", "FPS60", "VIBRATION_ALARM",
		"SKILL_MOTION", "GAME_ALARM", "GAME_HELP", "CHARACTER_LIST_ALIGN", "DEFEAT_POPUP_INDEX",
		"EQUIP_EQUIPMENT_GUIDE", "EQUIP_ENCHANT_GUIDE", "EQUIP_UPGRADE_GUIDE", "CHAR_ENCHANT_GUIDE",
		"CHAR_UPGRADE_GUIDE", "CHAR_SKILLUP_GUIDE", "CHAR_LEVELUP_GUIDE", "NATION_SKILLUP_GUIDE",
		"RESET_GUIDE_CHECK",
	};

	/// <summary>
	/// Puts every setting back to its default. The new-user mark and the package popup marks stay.
	/// </summary>
	public void Reset()
	{
		foreach (string key in keys)
		{
			PlayerPrefs.DeleteKey(key);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 1 until the device has been through the first start.
	/// </summary>
	public int IS_NEWUSER
	{
		get { return PlayerPrefs.GetInt("IS_NEWUSER", 1); }
	}

	public BuildSettings.LanguageType LANGUAGE
	{
		get { return (BuildSettings.LanguageType)PlayerPrefs.GetInt("LANGUAGE", (int)BuildSettings.LanguageType.zh_TW); }
		set { PlayerPrefs.SetInt("LANGUAGE", (int)value); }
	}

	public float BGMRatio
	{
		get { return PlayerPrefs.GetFloat("BGM_RATIO", 1f); }
		set { PlayerPrefs.SetFloat("BGM_RATIO", value); }
	}

	public float FXRatio
	{
		get { return PlayerPrefs.GetFloat("FX_RATIO", 1f); }
		set { PlayerPrefs.SetFloat("FX_RATIO", value); }
	}

	public bool PushAlarm
	{
		get { return GetBool("PUSH_ALARM", true); }
		set { SetBool("PUSH_ALARM", value); }
	}

	public bool LocalPushAlarm
	{
		get { return GetBool("LOCAL_PUSH_ALARM", true); }
		set { SetBool("LOCAL_PUSH_ALARM", value); }
	}

	public bool FPS60
	{
		get { return GetBool("FPS60", true); }
		set { SetBool("FPS60", value); }
	}

	public bool VibrationAlarm
	{
		get { return GetBool("VIBRATION_ALARM", true); }
		set { SetBool("VIBRATION_ALARM", value); }
	}

	/// <summary>
	/// True skips the long skill motions of raid bosses.
	/// </summary>
	public bool SkillMotion
	{
		get { return GetBool("SKILL_MOTION", false); }
		set { SetBool("SKILL_MOTION", value); }
	}

	/// <summary>
	/// True turns the lobby's notice marks off.
	/// </summary>
	public bool GameAlarm
	{
		get { return GetBool("GAME_ALARM", false); }
		set { SetBool("GAME_ALARM", value); }
	}

	/// <summary>
	/// True turns the help hints off.
	/// </summary>
	public bool GameHelp
	{
		get { return GetBool("GAME_HELP", false); }
		set { SetBool("GAME_HELP", value); }
	}

	public ECharacterListAlign CharacterListAlign
	{
		get { return (ECharacterListAlign)PlayerPrefs.GetInt("CHARACTER_LIST_ALIGN", 0); }
	}

	public int DEFEAT_POPUP_INDEX
	{
		get { return PlayerPrefs.GetInt("DEFEAT_POPUP_INDEX", 0); }
		set { PlayerPrefs.SetInt("DEFEAT_POPUP_INDEX", value); }
	}

	public bool EQUIP_EQUIPMENT_GUIDE
	{
		get { return GetBool("EQUIP_EQUIPMENT_GUIDE", true); }
		set { SetBool("EQUIP_EQUIPMENT_GUIDE", value); }
	}

	public bool EQUIP_ENCHANT_GUIDE
	{
		get { return GetBool("EQUIP_ENCHANT_GUIDE", true); }
		set { SetBool("EQUIP_ENCHANT_GUIDE", value); }
	}

	public bool EQUIP_UPGRADE_GUIDE
	{
		get { return GetBool("EQUIP_UPGRADE_GUIDE", true); }
		set { SetBool("EQUIP_UPGRADE_GUIDE", value); }
	}

	public bool CHAR_ENCHANT_GUIDE
	{
		get { return GetBool("CHAR_ENCHANT_GUIDE", true); }
		set { SetBool("CHAR_ENCHANT_GUIDE", value); }
	}

	public bool CHAR_UPGRADE_GUIDE
	{
		get { return GetBool("CHAR_UPGRADE_GUIDE", true); }
		set { SetBool("CHAR_UPGRADE_GUIDE", value); }
	}

	public bool CHAR_SKILLUP_GUIDE
	{
		get { return GetBool("CHAR_SKILLUP_GUIDE", true); }
		set { SetBool("CHAR_SKILLUP_GUIDE", value); }
	}

	public bool CHAR_LEVELUP_GUIDE
	{
		get { return GetBool("CHAR_LEVELUP_GUIDE", true); }
		set { SetBool("CHAR_LEVELUP_GUIDE", value); }
	}

	public bool NATION_SKILLUP_GUIDE
	{
		get { return GetBool("NATION_SKILLUP_GUIDE", true); }
		set { SetBool("NATION_SKILLUP_GUIDE", value); }
	}

	/// <summary>
	/// One comma-separated mark per guide.
	/// </summary>
	public string RESET_GUIDE_CHECK
	{
		get { return PlayerPrefs.GetString("RESET_GUIDE_CHECK", "0,0,0,0,0,0,0,0"); }
		set { PlayerPrefs.SetString("RESET_GUIDE_CHECK", value); }
	}

	/// <summary>
	/// The package popup of that shop item was closed with "not today": it stays hidden until the
	/// next day.
	/// </summary>
	public void CheckShowPackagePopupCheck(int packageShopID)
	{
		PlayerPrefs.SetString("PACKAGE_POPUP_" + packageShopID, DateTime.Today.ToString("yyyyMMdd"));
	}

	public bool IsShowPackagePopupCheck(int packageShopID)
	{
		return PlayerPrefs.GetString("PACKAGE_POPUP_" + packageShopID, string.Empty) != DateTime.Today.ToString("yyyyMMdd");
	}

	static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
