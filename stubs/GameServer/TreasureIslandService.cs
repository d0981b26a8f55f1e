// Stand-in for the game's servers: TreasureIslandService (the treasure dungeons and today's entries).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class TreasureIslandService
	{
		/// <summary>The first treasure dungeon (battle area TYPE 1) with the entries made today.</summary>
		public static JsonObject getTreasureIsland(Call call)
		{
			var area = call.data.Rows("DataBattleArea").FirstOrDefault(a => a.L("TYPE") == 1);
			var dungeon = call.data.Rows("DataDungeon").FirstOrDefault(d => d.S("BATTLEAREA_ID") == area?["ID"]);
			return new JsonObject
			{
				["treasure"] = new JsonObject
				{
					["dungeonID"] = dungeon?.L("ID") ?? 0, ["enterCount"] = Account.Num(call.account.DungeonRetry()[area?["ID"] ?? string.Empty]?["enterCount"]), ["updateTime"] = Account.Now()
				}
			};
		}
	}
}
