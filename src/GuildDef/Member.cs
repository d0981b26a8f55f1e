/*
 * Builds a guild member from one Hashtable row, converting each named column with Convert.
 */
using System;
using System.Collections;

namespace GuildDef
{
	/// <summary>
	/// One member of a guild, with his scores in the guild's siege and raid.
	/// </summary>
	public class Member
	{
		public class Record
		{
			public long score;
			public int attendanceCount;
		}

		public uint key;
		public string nickName;
		public int exp;
		public DateTime loginTime;
		public Record siege = new Record();
		public Record raid = new Record();

		/// <summary>
		/// A missing key yields null, which Convert turns into 0, an empty string or
		/// DateTime.MinValue; a value of the wrong form throws instead.
		/// </summary>
		public Member(Hashtable row)
		{
			key = Convert.ToUInt32(row["userKey"]);
			nickName = Convert.ToString(row["nickName"]);
			exp = Convert.ToInt32(row["exp"]);
			loginTime = Convert.ToDateTime(row["loginTime"]);
			siege.score = Convert.ToInt64(row["siegeScore"]);
			siege.attendanceCount = Convert.ToInt32(row["siegeAttendanceCount"]);
			raid.score = Convert.ToInt64(row["raidScore"]);
			raid.attendanceCount = Convert.ToInt32(row["raidAttendanceCount"]);
		}
	}
}
