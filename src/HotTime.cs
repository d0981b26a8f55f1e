using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The running events (hot times) of the chat server's keep-alive. A completion event is a buff
/// of its completion type while the server time is between its startTime and endTime; its
/// contents may name the shop items it applies to (shopIDs), a rate, icons, a gacha, and for the
/// event shop the special shop and the item it sells for. Dungeon events go to HotTimeDungeon.
/// </summary>
public static class HotTime
{
	class Buff
	{
		public CompletionInfo info;
		public Hashtable contents;

		public bool isRunning
		{
			get
			{
				DateTime now = TimeHelper.GetServerCurrentTime();
				return Convert.ToDateTime(contents["startTime"], System.Globalization.CultureInfo.InvariantCulture) <= now && now < endTime;
			}
		}

		public DateTime endTime
		{
			get { return Convert.ToDateTime(contents["endTime"], System.Globalization.CultureInfo.InvariantCulture); }
		}

		public string[] List(string key)
		{
			return Convert.ToString(contents[key]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}

	static List<Buff> buffs = new List<Buff>();

	/// <summary>
	/// The events replace the last ones: mainType 1 and 3 are completions (already added to the
	/// user info by eventKey), 2 dungeon events.
	/// </summary>
	public static void Sync(ArrayList events)
	{
		buffs.Clear();
		ArrayList dungeons = new ArrayList();
		foreach (Hashtable e in events)
		{
			int mainType = Convert.ToInt32(e["mainType"]);
			Hashtable contents = (mainType == 0) ? null : MiniJSON.jsonDecode(Convert.ToString(e["contents"])) as Hashtable;
			if (contents == null)
				continue;

			contents["eventKey"] = e["eventKey"];
			if (mainType == 2)
			{
				dungeons.Add(contents);
				continue;
			}

			Buff buff = new Buff();
			buff.info = Root.Instance.UserInfo.GetCompletion(Convert.ToUInt32(e["eventKey"]));
			buff.contents = contents;
			if (buff.info != null)
			{
				buffs.Add(buff);
			}
		}
		HotTimeDungeon.Sync(dungeons);
	}

	/// <summary>
	/// The running buffs of that type; a shop id other than 0 takes only those that list it.
	/// </summary>
	static IEnumerable<Buff> Find(ECompletionType type, uint shopID)
	{
		return buffs.Where(b => b.info.type == (int)type && b.isRunning && (shopID == 0 || b.List("shopIDs").Contains(shopID.ToString())));
	}

	public static bool isExist(ECompletionType type, uint shopID = 0)
	{
		return Find(type, shopID).Any();
	}

	public static bool isExist(ECompletionType type, CompletionInfo info)
	{
		return Find(type, 0).Any(b => b.info.id == info.id);
	}

	public static List<CompletionInfo> buffRef(ECompletionType type)
	{
		return Find(type, 0).Select(b => b.info).ToList();
	}

	/// <summary>
	/// Until the first of those buffs ends; isFull gives days, hours and minutes. Empty when none
	/// runs.
	/// </summary>
	public static string GetRemainTimeToString(ECompletionType type, uint shopID = 0, bool isFull = true)
	{
		Buff buff = Find(type, shopID).OrderBy(b => b.endTime).FirstOrDefault();
		if (buff == null)
			return string.Empty;

		return isFull ? TimeHelper.GetDiffTimeToCurrentTimeAnGetFullString(buff.endTime) : TimeHelper.GetDiffTimeToCurrentTimeAnGetString(buff.endTime);
	}

	public static string GetIcon(ECompletionType type, uint shopID)
	{
		return GetIcons(type, shopID).FirstOrDefault() ?? string.Empty;
	}

	public static HashSet<string> GetIcons(ECompletionType type, uint shopID)
	{
		return new HashSet<string>(Find(type, shopID).SelectMany(b => b.List("icon")));
	}

	public static string GetTitle(ECompletionType type, uint shopID)
	{
		Buff buff = Find(type, shopID).FirstOrDefault();
		return (buff == null) ? string.Empty : buff.info.title;
	}

	/// <summary>
	/// The bonus of the buff in percent.
	/// </summary>
	public static int GetRate(ECompletionType type, uint shopID)
	{
		Buff buff = Find(type, shopID).FirstOrDefault();
		return (buff == null) ? 0 : Convert.ToInt32(buff.contents["rate"]);
	}

	public static DataGacha GetDataGacha(ECompletionType type, uint shopID)
	{
		Buff buff = Find(type, shopID).FirstOrDefault();
		return (buff == null) ? null : DataGacha.GetByID(Convert.ToUInt32(buff.contents["gachaID"]));
	}

	static uint EventShop(string key)
	{
		Buff buff = Find(ECompletionType.BuffEventShop, 0).FirstOrDefault();
		return (buff == null) ? 0 : Convert.ToUInt32(buff.contents[key]);
	}

	/// <summary>
	/// The DataSpecialShop of the running event shop.
	/// </summary>
	public static uint CurrentEventShopID
	{
		get { return EventShop("shopID"); }
	}

	/// <summary>
	/// The DataMaterial the event shop sells for; dungeons drop it while the shop runs.
	/// </summary>
	public static uint CurrentEventItemID
	{
		get { return EventShop("itemID"); }
	}

	public static bool isEventShopItemDrop(ECompletionType type)
	{
		return isExist(type) && CurrentEventItemID != 0;
	}
}
