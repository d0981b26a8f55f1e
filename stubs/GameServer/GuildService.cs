// Stand-in for the game's servers: GuildService (no guilds are kept: nobody is in one).
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class GuildService
	{
		public static JsonObject getGuildKey(Call call)
		{
			return new JsonObject { ["guildKey"] = call.account.Get("guildKey") };
		}

		public static JsonObject getGuildByUserKey(Call call)
		{
			return new JsonObject { ["guild"] = null };
		}
	}
}
