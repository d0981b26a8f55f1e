/*
 * Holds guild-related helpers. It keeps paging counters for the rank list, and a level table
 * loaded from server properties that turns experience into levels and progress ratios. It
 * validates guild names and intros through the root's text filters. It remembers a sort type and
 * direction per guild view and sorts member and guild lists with them. It also models guild board
 * posts with their paging and reset flag, and guild log entries parsed from server hashtables.
 */
using UnityEngine;

namespace GuildDef
{
	/// <summary>
	/// Paging counters for the guild rank list; isForceReset reports whether the next request
	/// starts from index 0.
	/// </summary>
	public class Rank
	{
		public const int countPerPage = 20;
		public const int maxPageIndex = 4;

		public int requestIndex { get; private set; }
		/// <summary>
		/// Write-only setter; the stored index changes only when the new value differs.
		/// </summary>
		public int changeRequestIndex { set { if (requestIndex != value) requestIndex = value; } }
		public bool isForceReset { get { return requestIndex == 0; } }
		
		public int myGuildIndex { get; private set; }
		public int changeMyGuildIndex { set { if (myGuildIndex != value) myGuildIndex = value; } }
	}

	internal class Balance
	{
		/// <summary>
		/// Experience threshold per level index, where entry i is the minimum experience for level
		/// i; empty until Initialize runs.
		/// </summary>
		static uint[] data = new uint[0];

		public static void Initialize()
		{
			// Reads the "guildExp" list from the server's "balance" extra info; a missing list
			// leaves an empty table.
			System.Collections.ArrayList exp = NetworkManager.Instance.ServerProperty.GameExtraInfos<System.Collections.ArrayList>("balance", "guildExp");
			if (exp != null)
			{
				data = new uint[exp.Count];
				for (int i = 0, count = exp.Count; i < count; ++i)
				{
					uint tExp = 0;
					// Entries that fail to parse stay 0.
					if (uint.TryParse(exp[i].ToString(), out tExp)) data[i] = tExp;
				}
			}
			else
			{
				data = new uint[0];
			}
		}

		public static uint GetExpByLevel(int level)
		{
			// Level 0 and levels past the table return 0. With data {0,100,300}, level 2 gives 300
			// and level 3 gives 0.
			return level <= 0 || level >= data.Length ? 0 : data[level];
		}

		public static int GetLevelByExp(uint exp)
		{
			// Scans from the top for the highest threshold the experience reaches. With
			// {0,100,300} and exp 150, index 2 fails and index 1 is returned; an empty table or
			// experience below every entry gives 0.
			for (int i = data.Length - 1; i > -1; --i)
			{
				if (exp >= data[i])
				{
					return i;
				}
			}

			return 0;
		}

		public static float GetExpRatio(uint exp)
		{
			// Reaching the last threshold counts as full progress.
			if (exp >= data[data.Length - 1]) return 1.0f;

			// Example with {0,100,300} and exp 150: level 1, span 100 to 300, so
			// (150-100)/(300-100) = 0.25.
			int level = GetLevelByExp(exp);
			uint minExp = GetExpByLevel(level);
			uint maxExp = GetExpByLevel(level + 1);

			uint resultExp = exp - minExp;

			// A zero-width span returns 0 rather than dividing by zero.
			if (maxExp - minExp <= 0) return 0.0f;
			return (float)resultExp / (float)(maxExp - minExp);
		}
	}

	internal class Filter
	{
		/// <summary>
		/// Character-set rules apply only to Korean builds (alphanumeric plus Hangul) and English
		/// builds (alphanumeric); every name must also get a false result from FilterNick.
		/// </summary>
		public static bool Name(string inputString)
		{
			if (Root.Instance.buildSettings.languageType == BuildSettings.LanguageType.ko && !GameHelper.isAlphaNumericHangul(inputString)) return false;
			if (Root.Instance.buildSettings.languageType == BuildSettings.LanguageType.en && !GameHelper.isAlphaNumeric(inputString)) return false;

			// 121210 비속어 수정 ㅡㅅㅡ
			return !Root.Instance.FilterNick(inputString);
		}

		public static bool Intro(string inputString)
		{
			string checkInput = string.Empty;
			// The filter gets its own copy, so the original stays available for the comparison
			// below.
			checkInput = string.Copy(inputString);

			// The intro is accepted only if chat filtering leaves it unchanged.
			return inputString == Root.Instance.FilterChat(checkInput);
		}
	}

	internal class Align
	{
		/// <summary>
		/// Sort type and direction are remembered separately for each guild view.
		/// </summary>
		static System.Collections.Generic.Dictionary<View, Type>		_type = new System.Collections.Generic.Dictionary<View, Type>();
		static System.Collections.Generic.Dictionary<View, State>		_state = new System.Collections.Generic.Dictionary<View, State>();
		public enum State { Down, Up }
		public enum Type {
			None, LoginTime, UserLevel, Siege, Raid, GRADE, LEVEL, Rank,
			Max
		}
		/// <summary>
		/// When first read for a view, the type is seeded as GRADE for Siege and Raid and LoginTime
		/// otherwise. Without a UIGuild instance, None is returned and nothing is stored.
		/// </summary>
		public static Type type { get { return UIGuild.instance == null ? Type.None : _type.ContainsKey(UIGuild.instance.CurrentView) ? _type[UIGuild.instance.CurrentView] : _type[UIGuild.instance.CurrentView] = UIGuild.instance.CurrentView == View.Siege || UIGuild.instance.CurrentView == View.Raid ? Type.GRADE : Type.LoginTime; } }
		/// <summary>
		/// Direction defaults to Down for a view seen for the first time.
		/// </summary>
		public static State state { get { return UIGuild.instance == null ? State.Down : _state.ContainsKey(UIGuild.instance.CurrentView) ? _state[UIGuild.instance.CurrentView] : _state[UIGuild.instance.CurrentView] = State.Down; } }
		public static void Change(Type type) { if (UIGuild.instance != null) _type[UIGuild.instance.CurrentView] = type; }
		/// <summary>
		/// Flips the current view's direction and returns the new one; without a UIGuild instance
		/// nothing changes and Down is returned.
		/// </summary>
		public static State Check() { if (UIGuild.instance != null) _state[UIGuild.instance.CurrentView] = state == State.Down ? State.Up : State.Down; return state; }
		/// <summary>
		/// Uses the current view's settings; only LoginTime and UserLevel order the list, and Up
		/// means ascending (oldest login or lowest exp first). Other types compare as equal.
		/// </summary>
		public static void Sort(ref System.Collections.Generic.List<Member> list) { if (list != null) list.Sort((Member l, Member r) => { return type == Type.LoginTime ? state == State.Up ? System.DateTime.Compare(l.loginTime, r.loginTime) : System.DateTime.Compare(r.loginTime, l.loginTime) : type == Type.UserLevel ? state == State.Up ? l.exp - r.exp : r.exp - l.exp : 0; }); }
        /// <summary>
        /// Siege and Raid order by score, and equal scores fall back to attendance count in the
        /// same direction.
        /// </summary>
        public static void Sort(ref System.Collections.Generic.List<Member> list, Type type, State state) { if (list != null) list.Sort((Member l, Member r) => { return type == Type.LoginTime ? state == State.Up ? System.DateTime.Compare(l.loginTime, r.loginTime) : System.DateTime.Compare(r.loginTime, l.loginTime) : type == Type.UserLevel ? state == State.Up ? l.exp - r.exp : r.exp - l.exp : type == Type.Siege ? l.siege.score == r.siege.score ? state == State.Up ? l.siege.attendanceCount - r.siege.attendanceCount : r.siege.attendanceCount - l.siege.attendanceCount : (int)(state == State.Up ? l.siege.score - r.siege.score : r.siege.score - l.siege.score) : type == Type.Raid ? l.raid.score == r.raid.score ? state == State.Up ? l.raid.attendanceCount - r.raid.attendanceCount : r.raid.attendanceCount - l.raid.attendanceCount : (int)(state == State.Up ? l.raid.score - r.raid.score : r.raid.score - l.raid.score) : 0; }); }
        /// <summary>
        /// Guilds sort by rank, last siege score or last raid score; other types leave the
        /// comparison at 0.
        /// </summary>
        public static void Sort(ref System.Collections.Generic.List<Guild> list, Type type, State state) { if (list != null) list.Sort((Guild x, Guild y) => { return type == Type.Rank ? state == State.Up ? x.rank - y.rank : y.rank - x.rank : type == Type.Siege ? (int)(state == State.Up ? x.lastSiegeScore - y.lastSiegeScore : y.lastSiegeScore - x.lastSiegeScore) : type == Type.Raid ? (int)(state == State.Up ? x.lastRaidScore - y.lastRaidScore : y.lastRaidScore - x.lastRaidScore) : 0; }); }
	}

	internal class Posting
	{
		public const uint defaultCharcterID = 104001;
		public const string defaultUserName = "...";
		public const int lineWidthWithOneBtn = 540;
		public const int lineWidthWithTwoBtn = 450;

		static public uint editingKey;
		static public int totalPageCount;
		static public int countPerPage;
		static public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<uint, Posting>> sortedList; // 최신순 정렬	

		public Posting() { }
		/// <summary>
		/// Keys are parsed with uint.Parse, so a missing or malformed field throws. The author's
		/// Member is found by matching userKey and stays null when no guild is loaded or no member
		/// matches.
		/// </summary>
		public Posting( System.Collections.Hashtable data )
		{
			key		= uint.Parse(data["guildBoardKey"].ToString());
			userKey = uint.Parse(data["userKey"].ToString());
			if (Guild.instance != null)
			{
				for (int i = 0, count = Guild.instance.members.Count; i < count; ++i)
				{
					Member member = Guild.instance.members[i];
					if (member.key == userKey)
					{
						this.member = member;
						break;
					}
				}
			}
			text	= data["message"].ToString();
			date	= System.DateTime.Parse(data["createDateTime"].ToString());
		}

		public static bool isLastPosting = true;
		public uint key { get; private set; }
		public uint userKey { get; private set; }
		public Member member { get; private set; }
		public string text { get; private set; }
		public System.DateTime date { get; private set; }

		public void Refresh(string text, System.DateTime date)
		{
			this.text = text;
			this.date = date;
		}
		/// <summary>
		/// Here member is matched against the local user's key, a null text becomes empty, and the
		/// date is set one second before the current server time.
		/// </summary>
		public void Refresh(uint key, uint userKey, string text)
		{
			this.key = key;
			this.userKey = userKey;
			if (Guild.instance != null && Root.Instance.UserInfo != null)
			{
				for (int i = 0, count = Guild.instance.members.Count; i < count; ++i)
				{
					Member member = Guild.instance.members[i];
					if (member.key == Root.Instance.UserInfo.Key)
					{
						this.member = member;
						break;
					}
				}
			}
			this.text = string.IsNullOrEmpty(text) ? string.Empty : text;
			this.date = TimeHelper.GetServerCurrentTime().Subtract(System.TimeSpan.FromSeconds(1));
		}

		// 현재 보여지는 mafFalls 페이지
		public static int pageIndex { get; private set; }
		/// <summary>
		/// Clamps to the page range, so 5 with three pages becomes 2, and any count of zero or less
		/// gives 0. A page change raises isForceReset, which stays raised until ResetPosition
		/// consumes it.
		/// </summary>
		public static int changePageIndex { set { value = Mathf.Clamp(value, 0, (totalPageCount <= 0 ? 0 : totalPageCount - 1)); if (!isForceReset) isForceReset = pageIndex != value; pageIndex = value; } }

		// 서버에 요청하는 mafFalls index
		public static int requestIndex { get; private set; }
		/// <summary>
		/// A request index of 0 also raises the reset flag.
		/// </summary>
		public static int changeRequestIndex { set { if (requestIndex != value) requestIndex = value; if (!isForceReset) isForceReset = requestIndex == 0; } }

		public static bool isForceReset { get; private set; }
		/// <summary>
		/// Resets the panel only once per raised flag.
		/// </summary>
		public static void ResetPosition(UIDraggablePanel ui) { if (isForceReset) { ui.ResetPosition(); isForceReset = false; } }
	}

	internal class Log
	{
		public Log() { }
		public Log( System.Collections.Hashtable data )
		{
			key = uint.Parse(data["guildLogKey"].ToString());
			int output = 0;
			// An unparseable logType leaves type at its default value.
			if (int.TryParse(data["logType"].ToString(), out output)) type = (EGuildLogType)output;
            name = data["nickName"].ToString();
			date = System.DateTime.Parse(data["logDateTime"].ToString());
		}
		public uint key { get; private set; }
		public EGuildLogType type { get; private set; }
        public string name { get; private set; }
		public System.DateTime date { get; private set; }
	}
}
