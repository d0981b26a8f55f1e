using System;
using System.Collections;

/// <summary>
/// What the servers told this session: addresses from the config XML and
/// GlobalService.getEnvironmentInfos, the login keys and the game's extra settings.
/// </summary>
public class ServerProperty
{
	private Hashtable gameExtraInfos = new Hashtable();
	private DateTime localTimeForServerTime = DateTime.Now;

	/// <summary> The config XML address of the build settings until Intro picks a game server. </summary>
	public string ApiServerUrl { get; set; }
	public string PatchGameDataUrl { get; set; }
	public string PatchDungeonUrl { get; set; }
	public string PatchAssetBundleUrl { get; set; }
	public string PatchClientUrl { get; set; }
	public string FanSiteUrl { get; set; }
	public string FacebookAppInvite { get; set; }
	public string GlobalSessionID { get; set; }
	public int ClientDataVersion { get; set; }

	public string ChatManagerServerIP { get; set; }
	public int ChatManagerServerPort { get; set; }
	public string BattleManagerServerIP { get; set; }
	public int BattleManagerServerPort { get; set; }

	public uint AccountKey { get; set; }
	public string SessionKey { get; set; }
	public bool HaveSessionKey
	{
		get { return !string.IsNullOrEmpty(SessionKey); }
	}

	public DateTime ServerTime { get; private set; }
	public DateTime ChatServerTime { get; set; }
	public DateTime NextArenaRankUpdateDateTime { get; set; }
	public DateTime NextHeroTournamentRankUpdateDateTime { get; set; }

	/// <summary> The server's clock now: its time at the environment reply plus the local time since. </summary>
	public DateTime GetServerTime()
	{
		return ServerTime + (DateTime.Now - localTimeForServerTime);
	}

	public void SettingEnvironmentInfos(Hashtable result)
	{
		PatchGameDataUrl = result["patchGameDataUrl"] as string;
		PatchDungeonUrl = result["patchDungeonUrl"] as string;
		PatchAssetBundleUrl = result["patchAssetBundleUrl"] as string;
		PatchClientUrl = result["patchClientUrl"] as string;
		FanSiteUrl = result["fanSiteUrl"] as string;
		FacebookAppInvite = result["facebookAppInvite"] as string;
		GlobalSessionID = result["globalSessionID"] as string;
		ClientDataVersion = Convert.ToInt32(result["clientDataVersion"]);

		ChatManagerServerIP = result["chatManagerServerIP"] as string;
		ChatManagerServerPort = Convert.ToInt32(result["chatManagerServerPort"]);
		BattleManagerServerIP = result["battleManagerServerIP"] as string;
		BattleManagerServerPort = Convert.ToInt32(result["battleManagerServerPort"]);

		ServerTime = Convert.ToDateTime(result["serverTime"], System.Globalization.CultureInfo.InvariantCulture);
		localTimeForServerTime = DateTime.Now;
	}

	public void SettingGameExtraInfos(Hashtable result)
	{
		gameExtraInfos = (Hashtable)result["gameExtraInfos"];
	}

	/// <summary>
	/// Follows the keys down the extra infos, a name for an object and an index for a list, e.g.
	/// ("prices", "sellCharacter", "3"); a missing entry gives default(T).
	/// </summary>
	public T GameExtraInfos<T>(params object[] keys)
	{
		object value = gameExtraInfos;
		foreach(object key in keys)
		{
			if(value is IDictionary)
			{
				value = ((IDictionary)value)[key.ToString()];
			}
			else if(value is IList && Convert.ToInt32(key) < ((IList)value).Count)
			{
				value = ((IList)value)[Convert.ToInt32(key)];
			}
			else
			{
				value = null;
			}
		}

		if(value == null)
		{
			return default(T);
		}
		if(value is T)
		{
			return (T)value;
		}
		return (T)Convert.ChangeType(value, typeof(T));
	}
}
