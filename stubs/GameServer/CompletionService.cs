// Stand-in for the game's servers: CompletionService (missions and events counted from DataCompletion).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class CompletionService
	{
		/// <summary>The user's completion rows, one for each DataCompletion row (made on first sight).</summary>
		static JsonArray Rows(Account account)
		{
			foreach (var data in account.world.data.Rows("DataCompletion").Where(d => Account.Find(account.completions, "completionID", d["ID"]) == null))
			{
				account.completions.Add(new JsonObject
				{
					["completionKey"] = account.world.NextKey(), ["completionID"] = data.L("ID"), ["category"] = data.L("CATEGORY"), ["termType"] = data.L("TERM_TYPE"),
					["type"] = data.L("TYPE"), ["count"] = 0L, ["maxCount"] = data.L("COUNT"), ["rewardState"] = 0L, ["rewardType"] = data.L("REWARD_TYPE"),
					["rewardValue"] = data.S("REWARD_VALUE"), ["rewardUserExp"] = 0L, ["title"] = data.S("NAME"), ["desc"] = data.S("DESC")
				});
			}
			return account.completions;
		}

		public static JsonObject getMyCompletions(Call call)
		{
			return new JsonObject { ["completions"] = Rows(call.account).DeepClone() };
		}

		/// <summary>
		/// Counts "key,id,type,count,condition;..." (CompletionHelper's form). A completion that
		/// reaches its count waits for its reward, which goes to the mailbox.
		/// </summary>
		public static JsonArray Count(Account account, string completions)
		{
			JsonArray result = new JsonArray();
			foreach (string[] entry in completions.Split(';').Select(e => e.Split(',')).Where(e => e.Length >= 4))
			{
				JsonObject row = Account.Find(Rows(account), "completionID", entry[1]);
				if (row == null || Account.Num(row["rewardState"]) != 0)
				{
					continue;
				}
				long count = System.Math.Min(Account.Num(row["maxCount"]), Account.Num(row["count"]) + long.Parse(entry[3]));
				row["count"] = count;
				if (count >= Account.Num(row["maxCount"]))
				{
					row["rewardState"] = 1L;
					account.AddMail(1, Account.Num(row["rewardType"]), (string)row["rewardValue"], (string)row["title"], (string)row["desc"]);
				}
				result.Add(new JsonObject { ["completionKey"] = row["completionKey"].DeepClone(), ["completionID"] = row["completionID"].DeepClone(), ["count"] = count });
			}
			return result;
		}

		/// <summary>(checkCompletions): counts them and answers the rows changed, with the user's exp and stamina.</summary>
		public static JsonObject checkCompletions(Call call)
		{
			return new JsonObject { ["resultCompletions"] = Count(call.account, call.S(0)), ["userExp"] = call.account.Get("exp"), ["stamina"] = call.account.Get("stamina") };
		}
	}
}
