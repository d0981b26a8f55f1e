// Stand-in for the game's servers: AllyService (allies and ally requests between accounts).
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class AllyService
	{
		public static JsonObject getMyAllies(Call call)
		{
			return new JsonObject { ["allies"] = new JsonArray(call.account.allies.Keys.Select(k => (JsonNode)call.account.AllyRowOf(call.world.Find(k))).ToArray()) };
		}

		/// <summary>
		/// (userKey): asks that user to be an ally; answers allyKey "0" when the other had already
		/// asked (both are allies now), else the pending request's key.
		/// </summary>
		public static JsonObject applyAlly(Call call)
		{
			Account me = call.account;
			Account other = call.world.Find((uint)call.N(0));
			int state;
			me.allies.TryGetValue(other?.key ?? 0, out state);
			if (other == null || other == me)
			{
				throw new ApiError(ErrorCode.ERROR_GAME_YOURSELF_NOT_TARGET);
			}
			if (state == (int)EAllyStateType.Allied || state == (int)EAllyStateType.Request)
			{
				throw new ApiError(ErrorCode.ERROR_GAME_ALLY_ALREADY);
			}
			if (state == (int)EAllyStateType.WaittingForAccept)
			{
				me.allies[other.key] = other.allies[me.key] = (int)EAllyStateType.Allied;
				return new JsonObject { ["allyKey"] = "0" };
			}
			if (me.allies.Values.Count(s => s == (int)EAllyStateType.Request) >= call.world.ExtraInfo("maxes", "allyRequestCount"))
			{
				throw new ApiError(ErrorCode.ERROR_GAME_ALLY_MAX_APPLY_COUNT);
			}
			me.allies[other.key] = (int)EAllyStateType.Request;
			other.allies[me.key] = (int)EAllyStateType.WaittingForAccept;
			return new JsonObject { ["allyKey"] = other.key.ToString() };
		}
	}
}
