// Stand-in for the game's servers: DungeonService (entering and clearing dungeons, their drops and entry counts).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class DungeonService
	{
		static Dictionary<string, string> Dungeon(Call call, object id)
		{
			Dictionary<string, string> dungeon = call.data.Row("DataDungeon", id);
			if (dungeon == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			return dungeon;
		}

		/// <summary>
		/// Draws one entry by RANDOM_RATIO from each row that the client lists for the dungeon: its
		/// DROP_MONSTER_GROUP_ID row (GameHelper.GetMonstersByDungeonID), a monster group whose first
		/// monster with a DROP_CHAR_ID drops that character, and its reward rows of TYPE 8 and 10
		/// (GameDropHelper), a reward "EnumID,count". Gives "dropInfoID,itemID,count".
		/// </summary>
		public static List<string> Draw(World world, string dungeonID)
		{
			List<string> drops = new List<string>();
			string group = world.data.Row("DataDungeon", dungeonID).S("DROP_MONSTER_GROUP_ID");
			foreach (var row in world.data.Rows("DataDropInfo").Where(r => r["ID"] == group || r.S("DUNGEON_ID") == dungeonID && (r.L("TYPE") == 8 || r.L("TYPE") == 10)))
			{
				string[] values = row.List("RANDOM_VALUE", ';');
				int[] ratios = row.List("RANDOM_RATIO", ';').Select(int.Parse).ToArray();
				int roll = world.random.Next(Math.Max(1, ratios.Sum()));
				int pick = 0;
				while (pick < values.Length - 1 && (roll -= ratios[pick]) >= 0)
				{
					pick++;
				}
				string[] value = values[pick].Split(',');
				if (row.L("TYPE") <= 1)
				{
					string drop = world.data.Row("DataMonsterGroup", value[0]).List("MONSTER_ID").Select(m => world.data.Row("DataActor", m).S("DROP_CHAR_ID")).FirstOrDefault(c => c.Length > 0);
					if (drop != null)
					{
						drops.Add(row["ID"] + "," + drop + ",1");
					}
				}
				else
				{
					var item = world.data.Row("DataMaterial", value[0]) ?? world.data.Row("DataEquipment", value[0]) ?? world.data.Row("DataActor", value[0]);
					drops.Add(row["ID"] + "," + item["ID"] + "," + (value.Length > 1 ? value[1] : "1"));
				}
			}
			return drops;
		}

		/// <summary>The gold of the dungeon's waves: the sum of its TYPE 11 rows' RANDOM_VALUE.</summary>
		static long WaveGold(Call call, string dungeonID)
		{
			return call.data.Rows("DataDropInfo").Where(r => r.S("DUNGEON_ID") == dungeonID && r.L("TYPE") == 11).Sum(r => r.L("RANDOM_VALUE"));
		}

		/// <summary>
		/// The chest a paid retry opens, the shell game's second (PlayWaveBattle.SetRewards): the
		/// rewards drawn from the reward rows, then the values of the dungeon's TYPE 8 rows, each
		/// once, as "itemID,count"; null when there is none and the chest holds the clear gold.
		/// </summary>
		static string RetryChest(Call call, Account account, string dungeonID)
		{
			var rows = call.data.Rows("DataDropInfo").Where(r => r.S("DUNGEON_ID") == dungeonID).ToList();
			var drawn = account.drops.Where(d => rows.Any(r => r["ID"] == d.Split(',')[0] && r.L("TYPE") > 1)).Select(d => d.Substring(d.IndexOf(',') + 1));
			var values = rows.Where(r => r.L("TYPE") == 8).SelectMany(r => r.List("RANDOM_VALUE", ';')).Select(v => v.Split(',')).Select(v => (call.data.Row("DataMaterial", v[0]) ?? call.data.Row("DataEquipment", v[0]) ?? call.data.Row("DataActor", v[0]))["ID"] + "," + v[1]);
			return drawn.Concat(values).Distinct().Skip(1).FirstOrDefault();
		}

		/// <summary>Gives the drops: characters as "key,id,1", items as "key,id,count".</summary>
		public static JsonObject Grant(Account account, IEnumerable<string> drops)
		{
			JsonObject reply = new JsonObject { ["rewardCharacterInfos"] = new JsonArray(), ["rewardItemInfos"] = new JsonArray() };
			foreach (string[] drop in drops.Select(d => d.Split(',')))
			{
				account.Grant((long)EGoodsType.Item, drop[1] + "," + drop[2], reply);
			}
			return reply;
		}

		/// <summary>
		/// Gives each of the listed characters ("key,exp;key,exp", BattleInfo.GetCharactersKeyString)
		/// the exp, up to what its MAX_LEVEL needs; answers their keys, and the ids of those that reach their MAX_LEVEL with it
		/// (each pays rewards.characterMaster cash).
		/// </summary>
		public static JsonObject CharacterExp(Account account, string characterKeys, long exp)
		{
			List<string> up = new List<string>();
			List<string> masters = new List<string>();
			foreach (string key in characterKeys.Split(';').Select(c => c.Split(',')[0]).Distinct())
			{
				JsonObject character = Account.Find(account.characters, "characterKey", key);
				if (character == null)
				{
					continue;
				}
				var actor = account.world.data.Row("DataActor", (string)character["characterID"]);
				long before = Account.Num(character["exp"]);
				long after = account.world.CharacterExp(actor, before + exp);
				character["exp"] = after.ToString();
				up.Add(key);
				if (account.world.Level(actor.S("EXP_TABLE"), before) < actor.L("MAX_LEVEL") && account.world.Level(actor.S("EXP_TABLE"), after) >= actor.L("MAX_LEVEL"))
				{
					masters.Add((string)character["characterID"]);
					account.Add("cash", account.world.ExtraInfo("rewards", "characterMaster"));
				}
			}
			return new JsonObject { ["expUpCharacterKeysString"] = string.Join(",", up), ["maxLevelRewardCharacterIDs"] = string.Join(",", masters) };
		}

		/// <summary>Today's entries and paid resets of a battle area ({"enterCount", "resetCount"}).</summary>
		static JsonObject Retry(Call call, Dictionary<string, string> dungeon)
		{
			JsonObject retry = call.account.DungeonRetry();
			string area = dungeon.S("BATTLEAREA_ID");
			if (retry[area] == null)
			{
				retry[area] = new JsonObject { ["enterCount"] = 0L, ["resetCount"] = 0L };
			}
			return (JsonObject)retry[area];
		}

		/// <summary>
		/// (dungeonID, eventKey, allyKey, allyMainCharacterKey, hash): pays COST_STAMINA, counts an
		/// entry where the dungeon has an ENTER_COUNT, draws the drops, and sends the ally's leader;
		/// the ally is remembered for the clear's points and as played with now.
		/// </summary>
		public static JsonObject enterDungeon(Call call)
		{
			Account account = call.account;
			Dictionary<string, string> dungeon = Dungeon(call, call.S(0));
			if (dungeon.L("ENTER_COUNT") > 0)
			{
				JsonObject retry = Retry(call, dungeon);
				if (Account.Num(retry["enterCount"]) >= dungeon.L("ENTER_COUNT"))
				{
					throw new ApiError(ErrorCode.ERROR_GAME_NOTENOUGH_TODAY_ENTERCOUNT);
				}
				retry["enterCount"] = Account.Num(retry["enterCount"]) + 1;
			}
			JsonObject reply = new JsonObject { ["restStamina"] = account.Add("stamina", -dungeon.L("COST_STAMINA")), ["dungeonID"] = dungeon.L("ID") };
			account.dungeonID = uint.Parse(dungeon["ID"]);
			account.drops = Draw(call.world, dungeon["ID"]);
			account.allyKey = (uint)call.N(2);
			reply["dropInfos"] = new JsonArray(account.drops.Select(d => (JsonNode)d).ToArray());
			reply["dungeonRetry"] = call.account.DungeonRetry().DeepClone();
			Account ally = call.world.Find((uint)call.N(2));
			if (ally != null)
			{
				account.playedWith[ally.key] = Account.Now();
				JsonObject leader = Account.Find(ally.characters, "characterKey", call.S(3)) ?? ally.Leader();
				reply["allyCharacter"] = leader?.DeepClone();
				reply["allyEquipItems"] = new JsonArray(ally.equipItems.Where(e => (string)e["characterKey"] == (string)leader?["characterKey"]).Select(e => e.DeepClone()).ToArray());
				reply["allyNationSkills"] = new JsonObject { ["nationSkillUserLevel"] = ally.Get("nationSkillUserLevel"), ["nationSkillLevels"] = (string)ally.user["nationSkillLevels"] };
			}
			return reply;
		}

		/// <summary>
		/// (isRetry, characterKeys, gold, -, -, "dungeonIndex,rating", continues, seconds, power,
		/// guerrillaShopID, exosAllyKey, followAllyKey, time, drops): the dungeon entered last is
		/// cleared once: its drops, the gold won, CLEAR_EXP for each character, COST_STAMINA for the user, the
		/// best rating, and the next campaign dungeon as the last dungeon. A paid retry also gives the
		/// second chest and answers retryRandomCard 1: the client shuffles for that second pick.
		/// </summary>
		public static JsonObject clearDungeon(Call call)
		{
			Account account = call.account;
			Dictionary<string, string> dungeon = Dungeon(call, account.dungeonID);
			long exp = dungeon.L("CLEAR_EXP");
			JsonObject reply = Grant(account, account.drops);
			long gold = Math.Max(0, call.N(2));
			if (call.N(0) == 1)
			{
				account.Add("cash", -call.world.ExtraInfo("prices", "retryRandomCard"));
				string chest = RetryChest(call, account, dungeon["ID"]);
				if (chest == null)
				{
					gold *= 2;
				}
				else
				{
					account.Grant((long)EGoodsType.Item, chest, reply);
				}
			}
			foreach (var pair in CharacterExp(account, call.S(1), exp))
			{
				reply[pair.Key] = pair.Value.DeepClone();
			}
			string[] rating = call.S(5).Split(',');
			if (rating.Length == 2)
			{
				int index = int.Parse(rating[0]);
				List<string> ratings = ((string)call.user["dungeonRatings"]).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
				while (ratings.Count <= index)
				{
					ratings.Add("0");
				}
				ratings[index] = Math.Max(int.Parse(ratings[index]), int.Parse(rating[1])).ToString();
				call.user["dungeonRatings"] = string.Join(",", ratings);
			}
			int stars;
			account.cleared.TryGetValue(account.dungeonID, out stars);
			account.cleared[account.dungeonID] = Math.Max(Math.Max(stars, 1), rating.Length == 2 ? int.Parse(rating[1]) : 1);
			long next = call.data.Rows("DataDungeon").Select(d => d.L("ID")).Where(d => d > dungeon.L("ID") && d <= 809999).DefaultIfEmpty(dungeon.L("ID")).Min();
			// Only the dungeon the progress points at moves it on (not an event, daily or item dungeon).
			if (account.Get("lastDungeonID") == dungeon.L("ID"))
			{
				call.user["lastDungeonID"] = next;
			}
			// The ally taken along pays what his row showed: an ally or a recommended player their rewards, a built-in ally none.
			int state;
			string allyPoint = call.world.Find(account.allyKey) == null ? null : account.allies.TryGetValue(account.allyKey, out state) && state == (int)EAllyStateType.Allied ? "recieveAllyPointWithAlly" : "recieveAllyPointWithRecommendedAlly";
			reply["allyPoint"] = allyPoint == null ? 0 : account.Add("allyPoint", call.world.ExtraInfo("rewards", allyPoint));
			reply["nextDungeonID"] = account.Get("lastDungeonID");
			reply["gold"] = account.Add("gold", gold);
			account.AddExp(dungeon.L("COST_STAMINA"));
			reply["cash"] = account.Get("cash");
			reply["stamina"] = account.Get("stamina");
			reply["userExp"] = account.Get("exp");
			reply["rewardCharacterExp"] = exp;
			reply["retryRandomCard"] = call.N(0);
			reply["dungeonRetry"] = call.account.DungeonRetry().DeepClone();
			account.dungeonID = 0;
			account.drops.Clear();
			return reply;
		}

		/// <summary>
		/// (dungeonID, repeat): a cleared dungeon is run that many times without playing, for a
		/// dungeon ticket and its COST_STAMINA each: fresh drops, its waves' gold and COST_STAMINA for the user every time.
		/// </summary>
		public static JsonObject instantClearDungeon(Call call)
		{
			Account account = call.account;
			Dictionary<string, string> dungeon = Dungeon(call, call.S(0));
			long repeat = Math.Max(1, call.N(1));
			if (!account.cleared.ContainsKey(uint.Parse(dungeon["ID"])))
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			account.Add("dungeonTicketCount", -repeat);
			account.Add("stamina", -dungeon.L("COST_STAMINA") * repeat);
			long gold = WaveGold(call, dungeon["ID"]);
			JsonArray runs = new JsonArray();
			for (int i = 0; i < repeat; i++)
			{
				JsonObject run = Grant(account, Draw(call.world, dungeon["ID"]));
				run["rewardGold"] = gold;
				account.Add("gold", gold);
				runs.Add(run);
				account.AddExp(dungeon.L("COST_STAMINA"));
			}
			return new JsonObject
			{
				["userExp"] = account.Get("exp"), ["gold"] = account.Get("gold"), ["restStamina"] = account.Get("stamina"), ["rewardAllInfos"] = runs,
				["rewardExtraInfos"] = new JsonObject { ["rewardCharacterInfos"] = new JsonArray(), ["rewardItemInfos"] = new JsonArray(), ["rewardGold"] = 0 }
			};
		}

		/// <summary>
		/// (dungeonID): today's entries of its battle area start again; a raid pays the
		/// USER_VIP_SINGLE_RAID_BUY_COST step of the resets so far, other dungeons prices.resetEnterCountByEventDungeon.
		/// </summary>
		public static JsonObject resetEnterCount(Call call)
		{
			Dictionary<string, string> dungeon = Dungeon(call, call.S(0));
			JsonObject retry = Retry(call, dungeon);
			long resets = Account.Num(retry["resetCount"]);
			string[] raidCost = call.data.Row("DataBalance", "USER_VIP_SINGLE_RAID_BUY_COST").List("LEVEL");
			long price = dungeon.L("TYPE") == 4 || dungeon.L("TYPE") == 6 ? long.Parse(raidCost[Math.Min(resets, raidCost.Length - 1)]) : call.world.ExtraInfo("prices", "resetEnterCountByEventDungeon");
			long cash = call.account.Add("cash", -price);
			retry["enterCount"] = 0L;
			retry["resetCount"] = resets + 1;
			return new JsonObject { ["dungeonRetry"] = call.account.DungeonRetry().DeepClone(), ["cash"] = cash };
		}

		public static JsonObject getMyClearedDungeonIDs(Call call)
		{
			return new JsonObject
			{
				["clearedDungeonIDs"] = string.Join(",", call.account.cleared.Keys), ["dungeonStars"] = string.Join(",", call.account.cleared.Select(c => c.Key + ":" + c.Value))
			};
		}
	}
}
