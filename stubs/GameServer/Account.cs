// Stand-in for the game's servers: one account's record and the plain ways it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public class Account
	{
		/// <summary>EGoodsType -> the user key of that currency (gold ... pstamina; Power is pstamina too).</summary>
		static readonly string[] GoodsKeys = { null, "gold", "cash", "allyPoint", "skullRing", "trophy", "silver", "gem", "stamina", "pstamina" };
		static readonly Dictionary<string, ErrorCode> Shortages = new Dictionary<string, ErrorCode>
		{
			{ "gold", ErrorCode.ERROR_GAME_NOTENOUGH_GOLD }, { "cash", ErrorCode.ERROR_GAME_NOTENOUGH_CASH }, { "allyPoint", ErrorCode.ERROR_GAME_NOTENOUGH_ALLYPOINT },
			{ "stamina", ErrorCode.ERROR_GAME_NOTENOUGH_STAMINA }, { "pstamina", ErrorCode.ERROR_GAME_NOTENOUGH_PSTAMINA }, { "myCardCoin", ErrorCode.ERROR_GAME_NOTENOUGH_MY_CARD_COIN },
			{ "dungeonTicketCount", ErrorCode.ERROR_GAME_NOTENOUGH_DUNGEONTICKET }
		};
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public readonly World world;
		public uint key;
		public string channelUserID;
		public string sessionKey;
		/// <summary>When LoginService.login last signed the account in.</summary>
		public string loginTime;
		/// <summary>UserInfo's keys (KEYS.md); null until UserService.createUser.</summary>
		public JsonObject user;
		public JsonArray characters = new JsonArray();
		public JsonArray equipItems = new JsonArray();
		public JsonArray materials = new JsonArray();
		public JsonArray decks = new JsonArray();
		public JsonArray mails = new JsonArray();
		public JsonArray completions = new JsonArray();
		public JsonArray packageShop = new JsonArray();
		/// <summary>User key -> EAllyStateType (1 request sent, 2 waiting for my answer, 3 allied).</summary>
		public Dictionary<uint, int> allies = new Dictionary<uint, int>();
		/// <summary>Every character id ever owned (the collection book).</summary>
		public SortedSet<uint> book = new SortedSet<uint>();
		/// <summary>Cleared dungeon id -> best stars.</summary>
		public SortedDictionary<uint, int> cleared = new SortedDictionary<uint, int>();
		public HashSet<string> coupons = new HashSet<string>();
		public HashSet<uint> recommended = new HashSet<uint>();
		/// <summary>UserService.addDeviceInfo: the device's push registration id and whether it takes server pushes.</summary>
		public string pushID;
		public bool push;
		public DateTime attendanceDate;
		public int attendanceCount;
		/// <summary>The day of the comeback sheet (DataAttendance 1610001) that a returning user reached; 0 = not returning.</summary>
		public int returnCount;
		/// <summary>The day (from times.dungeonRetryDailyResetHour) that dungeonRetry counts.</summary>
		public DateTime retryDay;
		/// <summary>The dungeon entered last and the drops drawn for it ("dropInfoID,itemID,count").</summary>
		public uint dungeonID;
		public List<string> drops = new List<string>();
		/// <summary>The ally taken into the dungeon entered last (its user key, or a built-in ally's character id); ally user key -> when last taken along.</summary>
		public uint allyKey;
		public Dictionary<uint, string> playedWith = new Dictionary<uint, string>();
		public long arenaWin;
		public long arenaMatchCount;
		public long arenaPoint;
		public long consecutiveWin;
		/// <summary>The opponent the arena last showed.</summary>
		public uint arenaEnemy;
		/// <summary>Hero tournament rank (0 = none yet) and trophies won there.</summary>
		public int tournamentRank;
		public long accumTrophy;
		public string facebookID = string.Empty;
		/// <summary>Facebook friend -> when stamina was last sent to them.</summary>
		public Dictionary<string, string> staminaSent = new Dictionary<string, string>();
		/// <summary>Characters bought, for the wheel of destiny rank.</summary>
		public long gachaCount;

		public Account(World world)
		{
			this.world = world;
		}

		public static long Num(JsonNode node)
		{
			long value;
			return node != null && long.TryParse(node is JsonValue v && v.TryGetValue(out string text) ? text : node.ToJsonString(), out value) ? value : 0;
		}

		public static string Now()
		{
			return DateTime.Now.ToString(DateFormat);
		}

		public long Get(string name)
		{
			if (name == "stamina" || name == "pstamina")
			{
				Recharge(name);
			}
			return Num(user[name]);
		}

		/// <summary>Adds to a number of the user (a negative amount spends it); spending below zero fails.</summary>
		public long Add(string name, long amount)
		{
			long value = Get(name) + amount;
			if (value < 0)
			{
				ErrorCode code;
				throw new ApiError(Shortages.TryGetValue(name, out code) ? code : ErrorCode.ERROR_UNKNOWN);
			}
			user[name] = value;
			return value;
		}

		/// <summary>Adds user exp; a new user level (USER_EXP table) fills the stamina up by its maximum. Returns the stamina added.</summary>
		public long AddExp(long exp)
		{
			int level = world.Level("USER_EXP", Get("exp"));
			Add("exp", exp);
			if (world.Level("USER_EXP", Get("exp")) <= level)
			{
				return 0;
			}
			Add("stamina", Get("maxStamina"));
			return Get("maxStamina");
		}

		/// <summary>Today's entries per battle area (user's dungeonRetry), started again each day at times.dungeonRetryDailyResetHour.</summary>
		public JsonObject DungeonRetry()
		{
			DateTime day = DateTime.Now.AddHours(-world.ExtraInfo("times", "dungeonRetryDailyResetHour")).Date;
			if (retryDay != day)
			{
				retryDay = day;
				user["dungeonRetry"] = new JsonObject();
			}
			return (JsonObject)user["dungeonRetry"];
		}

		public static string GoodsKey(long goodsType)
		{
			return goodsType == (long)EGoodsType.Power ? "pstamina" : goodsType > 0 && goodsType < GoodsKeys.Length ? GoodsKeys[goodsType] : null;
		}

		/// <summary>
		/// Stamina comes back one point per times.staminaRecharge (pstaminaRecharge) seconds after
		/// its update time, up to the maximum, as the client counts it.
		/// </summary>
		void Recharge(string name)
		{
			string time = name + "UpdateTime";
			long max = Num(user[name == "stamina" ? "maxStamina" : "maxPStamina"]);
			long seconds = world.ExtraInfo("times", name + "Recharge");
			DateTime since = DateTime.Parse((string)user[time]);
			long points = seconds > 0 ? (long)(DateTime.Now - since).TotalSeconds / seconds : 0;
			if (Num(user[name]) >= max)
			{
				user[time] = Now();
			}
			else if (points > 0)
			{
				user[name] = Math.Min(max, Num(user[name]) + points);
				user[time] = since.AddSeconds(points * seconds).ToString(DateFormat);
			}
		}

		public static JsonObject Find(JsonArray rows, string column, object value)
		{
			return rows.Select(r => (JsonObject)r).FirstOrDefault(r => r[column]?.ToString() == value.ToString());
		}

		public JsonObject Character(object characterKey)
		{
			JsonObject row = Find(characters, "characterKey", characterKey);
			if (row == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			return row;
		}

		public JsonObject AddCharacter(uint id)
		{
			int skills = world.data.Row("DataActor", id).List("SKILL_ID").Length;
			JsonObject row = new JsonObject
			{
				["characterKey"] = world.NextKey().ToString(), ["characterID"] = id.ToString(), ["exp"] = "0", ["enchantCount"] = "0",
				["enchantPoint"] = "0", ["skillLevel"] = new string('1', Math.Max(1, skills)), ["openEquipmentSlot"] = "000", ["ultimateCount"] = "0",
				["createDate"] = Now(), ["isNew"] = "1"
			};
			characters.Add(row);
			book.Add(id);
			return row;
		}

		/// <summary>Takes a character away, and out of every deck slot it held.</summary>
		public void RemoveCharacter(JsonObject row)
		{
			characters.Remove(row);
			foreach (JsonObject deck in decks)
			{
				deck["slots"] = string.Join(",", ((string)deck["slots"]).Split(',').Select(k => k == (string)row["characterKey"] ? "0" : k));
			}
		}

		/// <summary>One piece of equipment (or a jewel), not worn; returns its key. "jewels" keeps what its sockets hold.</summary>
		public uint AddEquipment(uint id)
		{
			uint itemKey = world.NextKey();
			equipItems.Add(new JsonObject
			{
				["equipItemKey"] = itemKey.ToString(), ["equipItemID"] = id.ToString(), ["userKey"] = key.ToString(), ["characterKey"] = "0",
				["slotNo"] = "0", ["enchantExp"] = "0", ["count"] = "1", ["jewels"] = "0,0,0"
			});
			return itemKey;
		}

		/// <summary>
		/// Adds equipment (one row a piece) or a material (one row a kind, counted); the id's band
		/// says which, as GameHelper.GetGoodsTypeByID reads it. Returns "key,id,count,total" a row.
		/// </summary>
		public List<string> AddItem(uint id, long count)
		{
			List<string> added = new List<string>();
			if (id / 100000 == 4)
			{
				for (int i = 0; i < count; i++)
				{
					added.Add(AddEquipment(id) + "," + id + ",1,1");
				}
			}
			else
			{
				JsonObject row = Find(materials, "materialID", id);
				if (row == null)
				{
					materials.Add(row = new JsonObject { ["materialKey"] = world.NextKey().ToString(), ["materialID"] = id.ToString(), ["count"] = "0" });
				}
				long total = Num(row["count"]) + count;
				if (total < 0)
				{
					throw new ApiError(ErrorCode.ERROR_UNKNOWN);
				}
				row["count"] = total.ToString();
				if (total == 0)
				{
					materials.Remove(row);
				}
				added.Add(row["materialKey"] + "," + id + "," + count + "," + total);
			}
			return added;
		}

		/// <summary>
		/// Gives one reward of (EGoodsType, value) and writes it into the reply the way the client's
		/// reward callbacks read it: each currency under its own name (its new total), characters and
		/// items as "key,id,count" in rewardCharacterInfos/rewardItemInfos. A value is an amount, an
		/// id, or "id,count"; a package gives each of its DataPackage rewards.
		/// </summary>
		public void Grant(long goodsType, string value, JsonObject reply)
		{
			string[] parts = value.Split(',');
			uint id = uint.Parse(parts[0]);
			long count = parts.Length > 1 ? long.Parse(parts[1]) : 1;
			string name = GoodsKey(goodsType);
			if (name != null)
			{
				reply[name] = Add(name, id);
			}
			else if (goodsType == (long)EGoodsType.Package)
			{
				Dictionary<string, string> package = world.data.Row("DataPackage", id);
				string[] types = package.List("REWARD_TYPE");
				string[] values = package.List("REWARD_VALUE", ';');
				for (int i = 0; i < types.Length; i++)
				{
					Grant(long.Parse(types[i]), values[i], reply);
				}
			}
			else if (goodsType >= (long)EGoodsType.CharacterGacha && goodsType <= (long)EGoodsType.ItemGacha)
			{
				// A summon reward draws one character, piece of equipment or material of the data.
				string table = goodsType == (long)EGoodsType.CharacterGacha ? "DataActor" : goodsType == (long)EGoodsType.MaterialGacha ? "DataMaterial" : "DataEquipment";
				Grant((long)EGoodsType.Item, world.Summon(table, id.ToString()), reply);
			}
			else if (id / 100000 == 1)
			{
				for (int i = 0; i < count; i++)
				{
					List(reply, "rewardCharacterInfos").Add(AddCharacter(id)["characterKey"] + "," + id + ",1");
				}
			}
			else if (id > 0)
			{
				foreach (string item in AddItem(id, count))
				{
					string[] cells = item.Split(',');
					List(reply, "rewardItemInfos").Add(cells[0] + "," + cells[1] + "," + cells[2]);
				}
			}
		}

		static JsonArray List(JsonObject reply, string name)
		{
			if (reply[name] == null)
			{
				reply[name] = new JsonArray();
			}
			return (JsonArray)reply[name];
		}

		/// <summary>A new mail, unread; value is an amount, an id or "id,count" of goodsType (0 = a letter).</summary>
		public JsonObject AddMail(long mainType, long goodsType, string value, string title, string message, Account sender = null)
		{
			string[] parts = value.Split(',');
			JsonObject mail = new JsonObject
			{
				["mailKey"] = world.NextKey(), ["mainType"] = mainType, ["subType"] = goodsType, ["value"] = long.Parse(parts[0]),
				["count"] = parts.Length > 1 ? long.Parse(parts[1]) : 1, ["title"] = title, ["message"] = message,
				["sendUserKey"] = sender?.key ?? 0, ["sendUserNick"] = (string)sender?.user["nickname"] ?? string.Empty,
				["receiveDate"] = Now(), ["validDays"] = 0, ["confirm"] = (long)EMailConfirmType.None
			};
			mails.Add(mail);
			return mail;
		}

		/// <summary>A new deck of "k0,k1,k2,k3,k4" character keys ("0" empty); returns its key.</summary>
		public uint AddDeck(string slots)
		{
			uint deckKey = world.NextKey();
			decks.Add(new JsonObject { ["deckKey"] = deckKey.ToString(), ["slots"] = slots });
			return deckKey;
		}

		/// <summary>Another account as an ally row, with its state as this account sees it and when this account last took it into a dungeon.</summary>
		public JsonObject AllyRowOf(Account other)
		{
			int state;
			JsonObject row = other.AllyRow(allies.TryGetValue(other.key, out state) ? state : (int)EAllyStateType.None);
			row["lastWithPlayTime"] = playedWith.GetValueOrDefault(other.key);
			return row;
		}

		/// <summary>An ally row (KEYS.md) showing this account to others.</summary>
		public JsonObject AllyRow(int state)
		{
			JsonObject leader = Leader();
			return new JsonObject
			{
				["userKey"] = key.ToString(), ["accountKey"] = key.ToString(), ["nickname"] = (string)user["nickname"], ["exp"] = Get("exp").ToString(),
				["arenaTitle"] = Get("arenaTitle").ToString(), ["lastDungeonID"] = Get("lastDungeonID").ToString(), ["loginTime"] = loginTime, ["state"] = state.ToString(),
				["mainCharacter"] = leader?.DeepClone(), ["nationSkillUserLevel"] = Get("nationSkillUserLevel").ToString(), ["nationSkillLevels"] = (string)user["nationSkillLevels"]
			};
		}

		/// <summary>The first character of the selected deck (or the first owned one).</summary>
		public JsonObject Leader()
		{
			JsonObject deck = Find(decks, "deckKey", Get("selectedDeckKey"));
			string first = ((string)deck?["slots"] ?? "0").Split(',').FirstOrDefault(k => k != "0");
			return first != null ? Find(characters, "characterKey", first) : (JsonObject)characters.FirstOrDefault();
		}
	}
}
