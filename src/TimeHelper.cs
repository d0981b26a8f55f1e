using System;

/// <summary>
/// Times on the servers' clocks and how long ago or how far ahead they are, as text: a number and
/// the localised unit DAY, HOUR or MINUTE.
/// </summary>
public static class TimeHelper
{
	/// <summary>
	/// Local time when the chat server's time was received.
	/// </summary>
	public static DateTime localStartTimeForChatServer = DateTime.Now;

	public static DateTime GetServerCurrentTime()
	{
		return NetworkManager.Instance.ServerProperty.GetServerTime();
	}

	public static DateTime GetChatServerCurrentTime()
	{
		return NetworkManager.Instance.ServerProperty.ChatServerTime + (DateTime.Now - localStartTimeForChatServer);
	}

	/// <summary>
	/// How long ago time was.
	/// </summary>
	public static TimeSpan GetDiffTimeFromCurrentTime(DateTime time)
	{
		return GetServerCurrentTime() - time;
	}

	/// <summary>
	/// How long ago time was, in its largest unit, e.g. 3 DAY.
	/// </summary>
	public static string GetDiffTimeFromCurrentTimeAndGetString(DateTime time)
	{
		return GetLargestUnitString(GetDiffTimeFromCurrentTime(time));
	}

	/// <summary>
	/// How long until time, in its largest unit.
	/// </summary>
	public static string GetDiffTimeToCurrentTimeAnGetString(DateTime time)
	{
		return GetLargestUnitString(time - GetServerCurrentTime());
	}

	/// <summary>
	/// How long until time in days, hours and minutes, e.g. 1 DAY 4 HOUR 10 MINUTE.
	/// </summary>
	public static string GetDiffTimeToCurrentTimeAnGetFullString(DateTime time)
	{
		return GetFullString(time - GetServerCurrentTime());
	}

	/// <summary>
	/// How long until the clock next reaches the hour, e.g. the daily reset.
	/// </summary>
	public static string GetTimeStringFromCurrentTimeByHour(int hour)
	{
		DateTime now = GetServerCurrentTime();
		DateTime next = now.Date.AddHours(hour);
		if (next <= now)
			next = next.AddDays(1);

		return GetFullString(next - now);
	}

	/// <summary>
	/// Whether the daily reset, at the hour set in the extra infos' "times" under key, has come
	/// since time.
	/// </summary>
	public static bool IsChangeDay(DateTime time, string key)
	{
		DateTime now = GetServerCurrentTime();
		DateTime reset = now.Date.AddHours(NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", key));
		if (reset > now)
			reset = reset.AddDays(-1);

		return time < reset;
	}

	static string GetLargestUnitString(TimeSpan span)
	{
		if (span.Days > 0)
			return span.Days + Localization.Localize("DAY");
		if (span.Hours > 0)
			return span.Hours + Localization.Localize("HOUR");
		return Math.Max(span.Minutes, 1) + Localization.Localize("MINUTE");
	}

	static string GetFullString(TimeSpan span)
	{
		string text = string.Empty;
		if (span.Days > 0)
			text += span.Days + Localization.Localize("DAY") + " ";
		if (span.Days > 0 || span.Hours > 0)
			text += span.Hours + Localization.Localize("HOUR") + " ";
		return text + Math.Max(span.Minutes, 0) + Localization.Localize("MINUTE");
	}
}
