// Stand-in for the game's servers: GlobalService (environment, extra infos, wheel of destiny rank).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class GlobalService
	{
		/// <summary>Where the client finds everything else: the patch folders and the socket servers, all on this server; an admin device is marked isAdmin.</summary>
		public static JsonObject getEnvironmentInfos(Call call)
		{
			Server server = call.server;
			JsonObject infos = new JsonObject
			{
				["isStoreSubmission"] = false, ["patchType"] = "none", ["clientDataVersion"] = call.data.version,
				["patchGameDataUrl"] = server.Url("/patch/data"), ["patchDungeonUrl"] = server.Url("/patch/dungeon"),
				["patchAssetBundleUrl"] = server.Url("/patch/bundle"), ["patchClientUrl"] = server.Url("/patch/client"),
				["fanSiteUrl"] = server.Url("/fansite"), ["facebookAppInvite"] = server.Url("/fansite"), ["localTextUrl"] = server.Url("/patch/local"),
				["globalSessionID"] = Guid.NewGuid().ToString("N"),
				["chatManagerServerIP"] = server.settings.host, ["chatManagerServerPort"] = server.ChatPort,
				["battleManagerServerIP"] = server.settings.host, ["battleManagerServerPort"] = server.BattlePort,
				["serverTime"] = Account.Now()
			};
			if (server.settings.admins.Contains(call.S(0)))
			{
				infos["isAdmin"] = true;
			}
			return infos;
		}

		public static JsonObject getGameExtraInfos(Call call)
		{
			return new JsonObject { ["gameExtraInfos"] = call.world.extraInfos.DeepClone() };
		}

		/// <summary>Users ranked by the characters they bought.</summary>
		public static JsonObject getWheelOfDestinyRank(Call call)
		{
			long mine = call.account.gachaCount;
			return new JsonObject
			{
				["totalUser"] = call.world.accounts.Count(a => a.user != null), ["buyCharacterCount"] = mine,
				["rank"] = 1 + call.world.accounts.Count(a => a.user != null && a.gachaCount > mine)
			};
		}
	}
}
