// Stand-in for the game's servers: RaidService (finishing or leaving the raid entered with DungeonService.enterDungeon).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class RaidService
	{
		/// <summary>One chest: the first of the drops drawn from the raid's drop rows, "id,count" (nothing: "0,0").</summary>
		static string Chest(List<string> drops)
		{
			string drop = drops.FirstOrDefault();
			return drop == null ? "0,0" : drop.Substring(drop.IndexOf(',') + 1);
		}

		/// <summary>
		/// (buyExtra, partyUserKeys, characterKeys, seconds, time): the raid entered last is won
		/// once. The player gets the chest drawn when he entered, and one more when buyExtra is 1,
		/// for prices.raidPremiumItem cash; each other member's chest, drawn when he entered, is
		/// shown and given by his own call. CLEAR_EXP goes to each character, COST_STAMINA to the user (as
		/// the reward screen shows it).
		/// </summary>
		public static JsonObject finishRaid(Call call)
		{
			Account account = call.account;
			var dungeon = call.data.Row("DataDungeon", account.dungeonID);
			if (dungeon == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			string mine = Chest(account.drops);
			string extra = Chest(DungeonService.Draw(call.world, account.dungeonID.ToString()));
			bool buyExtra = call.N(0) == 1;
			if (buyExtra)
			{
				account.Add("cash", -call.world.ExtraInfo("prices", "raidPremiumItem"));
			}
			JsonObject reply = DungeonService.Grant(account, (buyExtra ? new[] { mine, extra } : new[] { mine }).Where(c => c != "0,0").Select(c => "0," + c));
			DungeonService.CharacterExp(account, call.S(2), dungeon.L("CLEAR_EXP"));
			JsonArray party = new JsonArray();
			foreach (Account member in call.S(1).Split(',').Select(k => call.world.Find(uint.TryParse(k, out uint key) ? key : 0)).Where(m => m != null && m != account))
			{
				string chest = Chest(member.drops);
				party.Add(new JsonObject { ["userKey"] = member.key.ToString(), ["rewardItemIDs"] = chest });
			}
			reply["addStamina"] = account.AddExp(dungeon.L("COST_STAMINA"));
			reply["userExp"] = account.Get("exp");
			reply["cash"] = account.Get("cash");
			reply["gold"] = account.Get("gold");
			reply["myRewardItemIDs"] = mine + ";" + extra;
			reply["partyRewardItemIDs"] = party;
			reply["dungeonRetry"] = call.account.DungeonRetry().DeepClone();
			account.dungeonID = 0;
			return reply;
		}

		/// <summary>(seconds): the raid is lost; nothing is given.</summary>
		public static JsonObject exitRaid(Call call)
		{
			call.account.dungeonID = 0;
			return new JsonObject();
		}
	}
}
