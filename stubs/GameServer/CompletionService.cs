// Stand-in for the game's servers: CompletionService (missions and events counted from DataCompletion).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class CompletionService
	{
		/// <summary>The user's completion rows (key, DataCompletion id, count, reward state), one for each DataCompletion row, made on first sight.</summary>
		static JsonArray Rows(Account account)
		{
			foreach (var data in account.world.data.Rows("DataCompletion").Where(d => Account.Find(account.completions, "completionID", d["ID"]) == null))
			{
				account.completions.Add(new JsonObject { ["completionKey"] = account.world.NextKey(), ["completionID"] = data.L("ID"), ["count"] = 0L, ["rewardState"] = 0L });
			}
			return account.completions;
		}

		public static JsonObject getMyCompletions(Call call)
		{
			return new JsonObject { ["completions"] = Rows(call.account).DeepClone() };
		}

		/// <summary>
		/// Counts "key,id,type,count,condition;..." (CompletionHelper's form); attendance once a day. A completion that
		/// reaches its COUNT waits for its reward (1), which goes to the mailbox (if it has one); taking
		/// that mail receives it (2).
		/// </summary>
		public static JsonArray Count(Account account, string completions)
		{
			JsonArray result = new JsonArray();
			foreach (string[] entry in completions.Split(';').Select(e => e.Split(',')).Where(e => e.Length >= 4))
			{
				JsonObject row = Account.Find(Rows(account), "completionID", entry[1]);
				var data = account.world.data.Row("DataCompletion", entry[1]);
				string today = DateTime.Today.ToString("yyyyMMdd");
				bool attendance = data.L("TYPE") == (long)ECompletionType.Attendance;
				if (row == null || Account.Num(row["rewardState"]) != 0 || attendance && (string)row["countDay"] == today)
				{
					continue;
				}
				if (attendance)
				{
					row["countDay"] = today;
				}
				long count = System.Math.Min(data.L("COUNT"), Account.Num(row["count"]) + long.Parse(entry[3]));
				row["count"] = count;
				if (count >= data.L("COUNT"))
				{
					row["rewardState"] = 1L;
					if (data.L("REWARD_TYPE") != 0)
					{
						account.AddMail(1, data.L("REWARD_TYPE"), data.S("REWARD_VALUE"), data.S("NAME"), data.S("DESC"))["completionID"] = data.L("ID");
					}
				}
				result.Add(new JsonObject { ["completionKey"] = row["completionKey"].DeepClone(), ["completionID"] = row["completionID"].DeepClone(), ["count"] = count });
			}
			// The tutorial (ids up to 1100000) ends with its last mission.
			if (account.world.data.Rows("DataCompletion").Where(d => d.L("ID") <= 1100000).All(d => Account.Num(Account.Find(account.completions, "completionID", d["ID"])["rewardState"]) != 0))
			{
				account.user["isCompleteTutorial"] = true;
			}
			return result;
		}

		/// <summary>(checkCompletions): counts them and answers the rows changed, with the user's exp and stamina.</summary>
		public static JsonObject checkCompletions(Call call)
		{
			return Check(call.account, call.S(0));
		}

		public static JsonObject Check(Account account, string completions)
		{
			return new JsonObject { ["resultCompletions"] = Count(account, completions), ["userExp"] = account.Get("exp"), ["stamina"] = account.Get("stamina") };
		}
	}
}
