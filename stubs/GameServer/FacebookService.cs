// Stand-in for the game's servers: FacebookService (friends known by their Facebook IDs, stamina sent to them).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class FacebookService
	{
		/// <summary>("id,id,..."): each friend with the time stamina was last sent to them (null: never).</summary>
		public static JsonObject getFriends(Call call)
		{
			return new JsonObject { ["friends"] = new JsonArray(call.S(0).Split(',').Where(id => id.Length > 0).Select(id => (JsonNode)new JsonObject { ["facebookID"] = id, ["staminaSendTime"] = call.account.staminaSent.GetValueOrDefault(id) }).ToArray()) };
		}

		/// <summary>("id,id,..."): the friends who play, with their last dungeon.</summary>
		public static JsonObject getFriendsLastDungeonID(Call call)
		{
			string[] ids = call.S(0).Split(',');
			return new JsonObject
			{
				["facebookFriendInfo"] = new JsonArray(call.world.accounts.Where(a => a.user != null && ids.Contains(a.facebookID)).Select(a => (JsonNode)new JsonObject
				{
					["facebookID"] = a.facebookID, ["lastDungeonID"] = a.Get("lastDungeonID"), ["nickName"] = (string)a.user["nickname"], ["userKey"] = a.key, ["exp"] = a.Get("exp")
				}).ToArray())
			};
		}

		/// <summary>(facebookID): stamina sent to that friend now; one who plays here gets a mail of one stamina from the sender.</summary>
		public static JsonObject sendStamina(Call call)
		{
			call.account.staminaSent[call.S(0)] = Account.Now();
			call.world.accounts.FirstOrDefault(a => a.user != null && a.facebookID == call.S(0))?.AddMail(0, (long)EGoodsType.Stamina, "1", "UI_LABEL_FACEBOOK_SEND_STAMINA", string.Empty, call.account);
			return new JsonObject { ["facebookID"] = call.S(0) };
		}

		public static JsonObject inviteFriendsAll(Call call)
		{
			return new JsonObject { ["result"] = "ok" };
		}

		public static JsonObject shareLink(Call call)
		{
			return new JsonObject { ["result"] = "ok" };
		}
	}
}
