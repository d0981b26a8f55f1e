// Stand-in for the game's servers: UserService (the user record, stamina, nation skills, attendance, finding users).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class UserService
	{
		/// <summary>The user's record as UserInfo reads it, with its arena match count and the normal special shop, refreshed now.</summary>
		public static JsonObject loginUser(Call call)
		{
			if (call.user == null)
			{
				throw new ApiError(ErrorCode.ERROR_NOTEXIST_USER);
			}
			call.account.Get("stamina");
			call.account.Get("pstamina");
			call.account.DungeonRetry();
			JsonObject reply = (JsonObject)call.user.DeepClone();
			reply["totalMatchCount"] = call.account.arenaMatchCount;
			reply["specialShops"] = new JsonObject { ["0"] = new JsonObject { ["shopID"] = call.data.Rows("DataSpecialShop").First(r => r.L("TYPE") == 0).L("ID"), ["lastUpdateTime"] = DateTime.Now.ToString("yyyyMMddHHmm") } };
			return reply;
		}

		/// <summary>
		/// (nickname, nation, profile, language, deviceModel, signatures...): a nickname is taken
		/// once; the user starts with the nation's characters (DataNation ACTOR_ID) in one deck, in the tutorial.
		/// </summary>
		public static JsonObject createUser(Call call)
		{
			string nickname = call.S(0);
			int nation = (int)call.N(1);
			Account account = call.account;
			if (account.user != null || nickname.Length == 0 || call.world.accounts.Any(a => (string)a.user?["nickname"] == nickname))
			{
				throw new ApiError(ErrorCode.ERROR_GAME_NICKNAME_ALREADY);
			}
			var nationRow = call.data.Row("DataNation", ((ENation)nation).ToString().ToUpper());
			string now = Account.Now();
			account.user = new JsonObject
			{
				["userKey"] = account.key, ["nickname"] = nickname, ["exp"] = 0L, ["userType"] = call.server.settings.admins.Contains(account.channelUserID) ? 100L : 0L, ["gameDBServerID"] = 1L, ["countryCode"] = "tw",
				["cash"] = 100L, ["gold"] = 10000L, ["allyPoint"] = 0L, ["skullRing"] = 0L, ["trophy"] = 0L, ["silver"] = 0L, ["gem"] = 0L, ["eventMaterial"] = 0L, ["myCardCoin"] = 0L,
				["vipExp"] = 0L, ["stamina"] = 50L, ["maxStamina"] = 50L, ["staminaUpdateTime"] = now, ["pstamina"] = 5L, ["maxPStamina"] = 5L, ["pstaminaUpdateTime"] = now,
				["characterInventoryCount"] = 30L, ["itemInventoryCount"] = 50L, ["selectedDeckKey"] = 0L, ["maxDeckCount"] = 1L, ["maxAllyCount"] = 20L, ["lastDungeonID"] = 800001L,
				["isCompleteTutorial"] = false, ["isCompletedBootCamp"] = false, ["selectedNation"] = (long)nation, ["nations"] = 1L << nation,
				["arenaTitle"] = 0L, ["guildKey"] = 0L, ["guildAlert"] = 0L, ["recommendation"] = 0L, ["nationSkillUserLevel"] = 0L,
				["nationSkillLevels"] = string.Join(",", nationRow.List("SKILL_ID").Select(s => "0")), ["dungeonTicketCount"] = 5L,
				["dungeonRatings"] = string.Join(",", call.data.Rows("DataDungeon").Where(d => d.L("ID") / 10000 == 80).Select(d => "0")),
				["dungeonRetry"] = new JsonObject(), ["rebuy"] = string.Empty
			};
			string slots = string.Join(",", nationRow.List("ACTOR_ID").Select(id => (string)account.AddCharacter(uint.Parse(id))["characterKey"]).Concat(Enumerable.Repeat("0", 5)).Take(5));
			account.user["selectedDeckKey"] = account.AddDeck(slots);
			return loginUser(call);
		}

		public static JsonObject getNationSkill(Call call)
		{
			return new JsonObject { ["nationSkill"] = new JsonObject { ["nationSkillUserLevel"] = call.account.Get("nationSkillUserLevel"), ["nationSkillLevels"] = (string)call.user["nationSkillLevels"] } };
		}

		/// <summary>(skillIndex): raises that nation skill one level for gold, at the price UINationSkillInfo shows.</summary>
		public static JsonObject enchantNationSkill(Call call)
		{
			int index = (int)call.N(0);
			string[] levels = ((string)call.user["nationSkillLevels"]).Split(',');
			int level = int.Parse(levels[index]);
			double price = call.world.ExtraInfo("prices", "enchantNationSkillValue1") * (Math.Pow(level, (double)call.world.extraInfos["prices"]["enchantNationSkillValue2"]) / 17600 + 0.0088);
			long gold = call.account.Add("gold", -(long)Math.Round(price, MidpointRounding.AwayFromZero));
			levels[index] = (level + 1).ToString();
			call.user["nationSkillLevels"] = string.Join(",", levels);
			return new JsonObject { ["gold"] = gold, ["skillNo"] = index, ["level"] = level + 1 };
		}

		public static JsonObject rechargeUserStamina(Call call)
		{
			call.account.Add("cash", -call.world.ExtraInfo("prices", "rechargeStamina"));
			call.user["stamina"] = call.account.Get("maxStamina");
			return new JsonObject { ["stamina"] = call.account.Get("stamina") };
		}

		public static JsonObject rechargeUserPStamina(Call call)
		{
			call.account.Add("cash", -call.world.ExtraInfo("prices", "rechargeStamina"));
			call.user["pstamina"] = call.account.Get("maxPStamina");
			return new JsonObject { ["pstamina"] = call.account.Get("pstamina") };
		}

		/// <summary>
		/// Counts the first call of a day (a new month starts the sheet again) and mails that day's
		/// DataAttendance reward (row 1600000 + month; past the sheet, rewards.attendanceOverSheet gold),
		/// the hero event's reward of that day (DataHeroEvent, one a day of the event) and, for a user
		/// back after a week or more away, that day's comeback reward (row 1610001, one a day).
		/// </summary>
		public static JsonObject attendance(Call call)
		{
			Account account = call.account;
			DateTime today = DateTime.Today;
			bool isUpdate = account.attendanceDate != today;
			var comeback = call.data.Row("DataAttendance", 1610001);
			var heroEvents = call.data.Rows("DataHeroEvent");
			if (isUpdate)
			{
				bool isBack = account.attendanceDate != default && (today - account.attendanceDate).TotalDays >= 7;
				account.returnCount = isBack ? 1 : account.returnCount > 0 && account.returnCount < comeback.List("REWARD_TYPE").Length ? account.returnCount + 1 : 0;
				if (account.returnCount > 0)
				{
					int back = account.returnCount - 1;
					account.AddMail(6, long.Parse(comeback.List("REWARD_TYPE")[back]), comeback.List("REWARD_VALUE", ';')[back], comeback.List("NAME")[back], string.Empty);
				}
				account.attendanceCount = account.attendanceDate.Month == today.Month && account.attendanceDate.Year == today.Year ? account.attendanceCount + 1 : 1;
				account.attendanceDate = today;
				var sheet = call.data.Row("DataAttendance", 1600000 + today.Month);
				string[] types = sheet.List("REWARD_TYPE");
				bool onSheet = account.attendanceCount <= types.Length;
				int day = account.attendanceCount - 1;
				account.AddMail(6, onSheet ? long.Parse(types[day]) : (long)EGoodsType.Gold, onSheet ? sheet.List("REWARD_VALUE", ';')[day] : call.world.ExtraInfo("rewards", "attendanceOverSheet").ToString(),
					onSheet ? sheet.List("NAME")[day] : "MSG_GOLD", string.Empty);
				string[] heroRewards = heroEvents.Count > 0 ? heroEvents[0].List("REWARD_TYPE") : new string[0];
				if (day < heroRewards.Length)
				{
					// DataHeroEvent.REWARD_TYPE: 1 a character, 2 equipment, 3 material.
					long goodsType = new[] { 0L, (long)EGoodsType.Character, (long)EGoodsType.Equipment, (long)EGoodsType.Material }[int.Parse(heroRewards[day])];
					account.AddMail(6, goodsType, heroEvents[0].List("REWARD_VALUE", ';')[day], "HERO_EVENT_REWARD", string.Empty);
				}
			}
			return new JsonObject
			{
				["isUpdate"] = isUpdate ? 1 : 0, ["attendanceCount"] = account.attendanceCount,
				["heroEventID"] = heroEvents.Count > 0 ? heroEvents[0].L("ID") : 0, ["nextHeroEventID"] = heroEvents.Count > 1 ? heroEvents[1].L("ID") : 0,
				["heroEventCount"] = heroEvents.Count > 0 ? account.attendanceCount : 0, ["returnCount"] = account.returnCount
			};
		}

		/// <summary>(userKey): another user's lobby: the record, characters, equipment and decks.</summary>
		public static JsonObject visitUser(Call call)
		{
			Account other = call.world.Find((uint)call.N(0)) ?? throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			return new JsonObject
			{
				["user"] = other.user.DeepClone(), ["characters"] = other.characters.DeepClone(), ["equipItems"] = other.equipItems.DeepClone(), ["decks"] = other.decks.DeepClone()
			};
		}

		/// <summary>(searchType, nickname or user key): the user as an ally row.</summary>
		public static JsonObject findUser(Call call)
		{
			string value = call.S(1);
			Account found = call.world.accounts.FirstOrDefault(a => a.user != null && ((string)a.user["nickname"] == value || a.key.ToString() == value));
			if (found == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			return call.account.AllyRowOf(found);
		}

		/// <summary>Other users who are not allies yet, to take along as mercenaries.</summary>
		public static JsonObject getRecommandedMercenaries(Call call)
		{
			return new JsonObject { ["mercenaries"] = new JsonArray(call.world.accounts.Where(a => a.user != null && a != call.account && !call.account.allies.ContainsKey(a.key)).Take(10).Select(a => (JsonNode)call.account.AllyRowOf(a)).ToArray()) };
		}

		/// <summary>(userKey): recommends that user once, up to maxes.recommendation.</summary>
		public static JsonObject recommendation(Call call)
		{
			uint target = (uint)call.N(0);
			if (target == call.account.key || call.world.Find(target) == null || call.account.recommended.Contains(target) || call.account.Get("recommendation") >= call.world.ExtraInfo("maxes", "recommendation"))
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			call.account.recommended.Add(target);
			return new JsonObject { ["recommendation"] = call.account.Add("recommendation", 1) };
		}

		public static JsonObject applicationPause(Call call)
		{
			return new JsonObject { ["result"] = call.N(0) };
		}

		/// <summary>(deviceID, storeType, registrationID, push 1 or 0)</summary>
		public static JsonObject addDeviceInfo(Call call)
		{
			call.account.pushID = call.S(2);
			call.account.push = call.N(3) == 1;
			return new JsonObject { ["result"] = "ok" };
		}
	}
}
