using System;
using System.Collections;
using System.Collections.Generic;

namespace GuildDef
{
	/// <summary>
	/// The guild being shown (the player's or a visited one) and its members.
	/// </summary>
	public class Guild
	{
		public static Guild instance;

		public uint key;
		public string name;
		public int rank;
		public long lastSiegeScore;
		public long lastRaidScore;
		public List<Member> members = new List<Member>();

		/// <summary>
		/// A guild row of GuildService, with its member rows under members.
		/// </summary>
		public Guild(Hashtable data)
		{
			key = Convert.ToUInt32(data["guildKey"]);
			name = Convert.ToString(data["name"]);
			rank = Convert.ToInt32(data["rank"]);
			lastSiegeScore = Convert.ToInt64(data["lastSiegeScore"]);
			lastRaidScore = Convert.ToInt64(data["lastRaidScore"]);
			ArrayList rows = data["members"] as ArrayList;
			if (rows != null)
			{
				foreach (Hashtable row in rows)
				{
					members.Add(new Member(row));
				}
			}
		}
	}
}
