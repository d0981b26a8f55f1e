// Stand-in for the game's servers: ArenaService (the arena record, rank list and matches between accounts).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class ArenaService
	{
		/// <summary>Users by arena points, best first.</summary>
		static List<Account> Ranking(World world)
		{
			return world.accounts.Where(a => a.user != null).OrderByDescending(a => a.arenaPoint).ThenBy(a => a.key).ToList();
		}

		/// <summary>An ArenaUserInfo row: the ally row with the arena record.</summary>
		static JsonObject ArenaRow(Account account)
		{
			JsonObject row = account.AllyRow((int)EAllyStateType.None);
			row["win"] = account.arenaWin;
			row["matchCount"] = account.arenaMatchCount;
			row["arenaPoint"] = account.arenaPoint;
			row["consecutiveWin"] = account.consecutiveWin;
			return row;
		}

		/// <summary>The best-ranked other user with characters (but the one skipped); 0 = none, a match against a bot.</summary>
		static uint Match(Call call, uint skip = 0)
		{
			List<Account> others = Ranking(call.world).Where(a => a != call.account && a.key != skip && a.characters.Count > 0).ToList();
			return others.Select(a => a.key).FirstOrDefault();
		}

		public static JsonObject getMyArenaInfo(Call call)
		{
			List<Account> ranking = Ranking(call.world);
			return new JsonObject
			{
				["myRank"] = call.account.arenaMatchCount > 0 ? ranking.IndexOf(call.account) + 1 : 0, ["allUserCount"] = ranking.Count, ["matchUserKey"] = Match(call),
				["myRankInfo"] = call.account.arenaMatchCount > 0 ? ArenaRow(call.account) : null
			};
		}

		/// <summary>The opponent: the arena row, the deck's characters and the equipment on them, the rank.</summary>
		static JsonObject Enemy(Call call, Account enemy, JsonObject reply)
		{
			string[] slots = ((string)Account.Find(enemy.decks, "deckKey", enemy.Get("selectedDeckKey"))?["slots"] ?? string.Empty).Split(',');
			reply["enemyUser"] = ArenaRow(enemy);
			reply["characters"] = new JsonArray(enemy.characters.Where(c => slots.Contains((string)c["characterKey"])).Select(c => c.DeepClone()).ToArray());
			reply["equipItems"] = new JsonArray(enemy.equipItems.Where(e => slots.Contains((string)e["characterKey"])).Select(e => e.DeepClone()).ToArray());
			reply["rank"] = Ranking(call.world).IndexOf(enemy) + 1;
			reply["addPoint"] = 0;
			call.account.arenaEnemy = enemy.key;
			return reply;
		}

		/// <summary>(matchUserKey, isAllyMatch): a match that is not against an ally counts and costs prices.enterArenaPStamina.</summary>
		public static JsonObject enterArena(Call call)
		{
			Account account = call.account;
			bool ally = call.N(1) == 1;
			JsonObject reply = new JsonObject { ["isAllyMatch"] = ally ? 1 : 0 };
			reply["restPStamina"] = ally ? account.Get("pstamina") : account.Add("pstamina", -call.world.ExtraInfo("prices", "enterArenaPStamina"));
			if (!ally)
			{
				account.arenaMatchCount++;
			}
			Account enemy = call.world.Find((uint)call.N(0));
			if (enemy == null)
			{
				reply["characters"] = new JsonArray();
				reply["equipItems"] = new JsonArray();
				return reply;
			}
			return Enemy(call, enemy, reply);
		}

		/// <summary>(enemyUserKey, 1 win / 2 lose, isAllyMatch): a win earns etc.victoryArenaPoint; a match against an ally counts for nothing.</summary>
		public static JsonObject finishArena(Call call)
		{
			Account account = call.account;
			if (call.N(2) == 0 && call.N(1) == 1)
			{
				account.arenaWin++;
				account.consecutiveWin++;
				account.arenaPoint += call.world.ExtraInfo("etc", "victoryArenaPoint");
			}
			else if (call.N(2) == 0)
			{
				account.consecutiveWin = 0;
			}
			return new JsonObject { ["totalMatchCount"] = account.arenaMatchCount };
		}

		/// <summary>Another opponent than the one shown (the same one when there is no other) for prices.refreshArenaMatchUser gold.</summary>
		public static JsonObject refreshMatchUser(Call call)
		{
			Account enemy = call.world.Find(Match(call, call.account.arenaEnemy)) ?? call.world.Find(Match(call));
			if (enemy == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			JsonObject reply = new JsonObject { ["gold"] = call.account.Add("gold", -call.world.ExtraInfo("prices", "refreshArenaMatchUser")) };
			return Enemy(call, enemy, reply);
		}

		public static JsonObject getMyArenaReward(Call call)
		{
			return new JsonObject { ["rewardArenaTitle"] = call.account.Get("arenaTitle").ToString(), ["totalMatchCount"] = call.account.arenaMatchCount.ToString() };
		}
	}
}
