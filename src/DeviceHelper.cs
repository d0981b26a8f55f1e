using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// The device and the installed build, as the login reports them.
/// </summary>
public static class DeviceHelper
{
	public static string deviceModel()
	{
		return SystemInfo.deviceModel;
	}

	/// <summary>
	/// MD5 of the key the game's code is signed with.
	/// </summary>
	public static string GetKeySignature()
	{
		using (MD5 md5 = MD5.Create())
		{
			return MD5Crypto.BytesToHex(md5.ComputeHash(typeof(DeviceHelper).Assembly.GetName().GetPublicKey()));
		}
	}

	/// <summary>
	/// MD5 of the engine library the game runs on.
	/// </summary>
	public static string GetSoSignature()
	{
		return MD5Crypto.BytesToHex(MD5Crypto.MakeMD5(typeof(MonoBehaviour).Assembly.Location));
	}

	/// <summary>
	/// MD5 of the game's code.
	/// </summary>
	public static string GetAPKSignature()
	{
		return MD5Crypto.BytesToHex(MD5Crypto.MakeMD5(typeof(DeviceHelper).Assembly.Location));
	}

	public static void OnVibrate()
	{
		if (SettingPrefs.Instance.VibrationAlarm)
		{
			Handheld.Vibrate();
		}
	}
}
