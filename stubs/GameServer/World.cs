// Stand-in for the game's servers: the accounts, the API dispatcher and the error reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	/// <summary>A reply of {"error": {"code", "message"}} with one of the client's error codes.</summary>
	public class ApiError : Exception
	{
		public readonly ErrorCode code;

		public ApiError(ErrorCode code) : base(code.ToString())
		{
			this.code = code;
		}
	}

	/// <summary>One API call: the caller's account, the arguments and the server it reached.</summary>
	public class Call
	{
		public Server server;
		public Account account;
		public JsonArray args;

		public GameData data { get { return server.data; } }
		public World world { get { return server.world; } }
		public JsonObject user { get { return account.user; } }

		public string S(int index)
		{
			JsonNode node = index < args.Count ? args[index] : null;
			return node == null ? string.Empty : node is JsonValue value && value.TryGetValue(out string text) ? text : node.ToJsonString();
		}

		public long N(int index)
		{
			long value;
			return long.TryParse(S(index), out value) ? value : 0;
		}

		/// <summary>A list argument, sent as a JSON array or as comma-separated text.</summary>
		public string[] List(int index)
		{
			JsonNode node = index < args.Count ? args[index] : null;
			return node is JsonArray array ? array.Select(n => n is JsonValue v && v.TryGetValue(out string t) ? t : n.ToJsonString()).ToArray() : S(index).Split(',', StringSplitOptions.RemoveEmptyEntries);
		}
	}

	public class World
	{
		static readonly HashSet<string> OpenMethods = new HashSet<string> { "GlobalService.getEnvironmentInfos", "LoginService.login" };
		public readonly Server server;
		public readonly List<Account> accounts = new List<Account>();
		/// <summary>GlobalService.getGameExtraInfos's sections, from gameExtraInfos.json beside the program.</summary>
		public readonly JsonObject extraInfos = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "gameExtraInfos.json"))).AsObject();
		public readonly Random random = new Random();
		/// <summary>Store orders already paid out.</summary>
		public readonly HashSet<string> orders = new HashSet<string>();
		uint lastKey = 1000;

		public World(Server server)
		{
			this.server = server;
		}

		public GameData data { get { return server.data; } }

		/// <summary>A number of the extra infos by its path, e.g. ("prices", "rechargeStamina").</summary>
		public long ExtraInfo(params string[] path)
		{
			JsonNode node = extraInfos;
			foreach (string name in path)
			{
				node = node is JsonArray list ? list[int.Parse(name)] : node?[name];
			}
			return Account.Num(node);
		}

		/// <summary>
		/// One summon from a table: a nation's character (DataActor) of a grade from the lowest to the
		/// highest that the DataGacha row (ID or EnumID) lists in its GRADE, a first form without one; or
		/// any DataEquipment / DataMaterial row. Rows without a GACHA_GRADE (the jewels) are never drawn.
		/// </summary>
		public string Summon(string table, string gacha = "")
		{
			long[] grades = data.Row("DataGacha", gacha).List("GRADE").Select(long.Parse).ToArray();
			List<Dictionary<string, string>> rows = data.Rows(table).Where(r => r.L("GACHA_GRADE") > 0 && (table != "DataActor" || r.L("NATION") > 0 && (grades.Length > 0 ? r.L("GRADE") >= grades.Min() && r.L("GRADE") <= grades.Max() : r["ID"] == r.S("ROOT_CHARACTER")))).ToList();
			return rows[random.Next(rows.Count)]["ID"];
		}

		/// <summary>The level that exp reaches in a DataBalance LEVEL table (as GameHelper.CalculateLevel counts).</summary>
		public int Level(object balance, long exp)
		{
			string[] levels = data.Row("DataBalance", balance).List("LEVEL");
			int level = 1;
			for (int i = 0; i < levels.Length; i++)
			{
				if (exp >= long.Parse(levels[i]))
				{
					level = i + 1;
				}
			}
			return level;
		}

		/// <summary>The exp a character (DataActor row) keeps: at most what its MAX_LEVEL needs in its EXP_TABLE.</summary>
		public long CharacterExp(Dictionary<string, string> actor, long exp)
		{
			string[] levels = data.Row("DataBalance", actor.S("EXP_TABLE")).List("LEVEL");
			return Math.Min(exp, long.Parse(levels[Math.Min(levels.Length, (int)actor.L("MAX_LEVEL")) - 1]));
		}

		/// <summary>A new key for an account, character, item, deck, mail or purchase.</summary>
		public uint NextKey()
		{
			return ++lastKey;
		}

		public Account Find(uint userKey)
		{
			return accounts.FirstOrDefault(a => a.key == userKey && a.user != null);
		}

		public bool CheckSession(uint accountKey, string sessionKey)
		{
			lock (this)
			{
				return accounts.Any(a => a.key == accountKey && a.sessionKey == sessionKey);
			}
		}

		/// <summary>For the chat socket: a user's nickname.</summary>
		public string Nickname(uint userKey)
		{
			lock (this)
			{
				return (string)Find(userKey)?.user["nickname"];
			}
		}

		/// <summary>
		/// For the chat keep-alive: an event dungeon for each battle area of the data with an EVENT_TYPE, running from yesterday for a week,
		/// and the login event's days (the attendance rows of DataCompletion's events), running as their rows say; a notice names the event dungeons open.
		/// </summary>
		public string Events()
		{
			JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			JsonArray events = new JsonArray();
			foreach (Dictionary<string, string> area in data.Rows("DataBattleArea").Where(r => r.L("EVENT_TYPE") > 0))
			{
				JsonObject contents = new JsonObject
				{
					["battleAreaID"] = area.L("ID"), ["title"] = area.S("NAME"),
					["startTime"] = DateTime.Now.AddDays(-1).ToString(Account.DateFormat), ["endTime"] = DateTime.Now.AddDays(7).ToString(Account.DateFormat)
				};
				events.Add(new JsonObject { ["eventKey"] = area.L("ID"), ["mainType"] = 2, ["subType"] = 0, ["storeType"] = "", ["language"] = "", ["contents"] = contents.ToJsonString(options) });
			}
			foreach (Dictionary<string, string> day in data.Rows("DataCompletion").Where(r => r.L("CATEGORY") == 2 && r.L("TYPE") == (long)ECompletionType.Attendance))
			{
				JsonObject contents = new JsonObject { ["startTime"] = day.S("START_TIME"), ["endTime"] = day.S("END_TIME") };
				events.Add(new JsonObject { ["eventKey"] = day.L("ID"), ["mainType"] = 1, ["subType"] = 0, ["storeType"] = "", ["language"] = "", ["contents"] = contents.ToJsonString(options) });
			}
			string[] running = data.Rows("DataBattleArea").Where(r => r.L("EVENT_TYPE") > 0).Select(r => r.S("NAME")).ToArray();
			if (running.Length > 0)
			{
				events.Add(new JsonObject { ["eventKey"] = 0, ["mainType"] = 0, ["subType"] = 0, ["storeType"] = "", ["language"] = "", ["contents"] = "Now on: " + string.Join(", ", running) });
			}
			return events.ToJsonString(options);
		}

		/// <summary>For the battle socket: a character of a user as {ID, level, enchant count, ultimate count}.</summary>
		public int[] CharacterSlot(uint userKey, uint characterKey)
		{
			lock (this)
			{
				JsonObject character = Account.Find(Find(userKey)?.characters ?? new JsonArray(), "characterKey", characterKey);
				if (character == null)
				{
					return null;
				}
				int id = (int)Account.Num(character["characterID"]);
				return new[] { id, Level(data.Row("DataActor", id).S("EXP_TABLE"), Account.Num(character["exp"])), (int)Account.Num(character["enchantCount"]), (int)Account.Num(character["ultimateCount"]) };
			}
		}

		/// <summary>
		/// Answers one POST /api body: {"method", "params", "accountKey", "sessionKey", "payload"}.
		/// Every method but the two before sign-in needs the session that LoginService.login gave.
		/// </summary>
		public string Handle(string body)
		{
			JsonObject reply = new JsonObject();
			string method = string.Empty;
			lock (this)
			{
				try
				{
					JsonObject request = JsonNode.Parse(body).AsObject();
					method = (string)request["method"];
					string[] name = method.Split('.');
					MethodInfo handler = name.Length == 2 && name[0].EndsWith("Service") ? typeof(World).Assembly.GetType("GameServer." + name[0])?.GetMethod(name[1], BindingFlags.Public | BindingFlags.Static, new[] { typeof(Call) }) : null;
					if (handler == null)
					{
						throw new ApiError(ErrorCode.ERROR_UNKNOWN);
					}
					Call call = new Call { server = server, args = request["params"] as JsonArray ?? new JsonArray() };
					if (!OpenMethods.Contains(method))
					{
						uint accountKey = (uint)Account.Num(request["accountKey"]);
						string sessionKey = (string)request["sessionKey"];
						call.account = accounts.FirstOrDefault(a => a.key == accountKey && a.sessionKey == sessionKey);
						if (call.account == null)
						{
							throw new ApiError(ErrorCode.ERROR_SESSION_EXPIRED);
						}
					}
					reply["result"] = (JsonObject)handler.Invoke(null, new object[] { call });
					// A payload rides on the call: the completions it names count once the call has done its work,
					// and the reply carries them back as checkCompletions would.
					JsonNode completions = request["payload"]?["checkCompletions"];
					if (completions != null && call.account?.user != null)
					{
						reply["checkCompletions"] = CompletionService.Check(call.account, completions is JsonArray list ? (string)list[0] : (string)completions);
					}
				}
				catch (Exception e)
				{
					ApiError error = (e as TargetInvocationException)?.InnerException as ApiError ?? e as ApiError;
					if (error == null)
					{
						Console.WriteLine("[server] " + method + ": " + e);
					}
					reply["error"] = new JsonObject { ["code"] = (int)(error?.code ?? ErrorCode.ERROR_UNKNOWN), ["message"] = error?.Message ?? e.Message };
				}
			}
			return reply.ToJsonString();
		}
	}
}
