// Stand-in for the game's servers: MailService (the mailbox: presents between users, rewards taken once).
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class MailService
	{
		/// <summary>(allyKey, goodsType, value, title, message): a letter to that user; answers its mail key.</summary>
		public static JsonObject sendPresentToAlly(Call call)
		{
			Account ally = call.world.Find((uint)call.N(0));
			if (ally == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			return new JsonObject { ["result"] = ally.AddMail(0, 0, "0", call.S(3), call.S(4), call.account)["mailKey"].DeepClone() };
		}

		public static JsonObject getMyMails(Call call)
		{
			return new JsonObject { ["mails"] = call.account.mails.DeepClone() };
		}

		/// <summary>(mailKey): takes the mail and what it holds, once; a mission's reward mail marks its reward received.</summary>
		public static JsonObject confirmMail(Call call)
		{
			JsonObject mail = call.account.mails.Select(m => (JsonObject)m).FirstOrDefault(m => Account.Num(m["mailKey"]) == call.N(0));
			if (mail == null)
			{
				throw new ApiError(ErrorCode.ERROR_GAME_MAIL_ALREADY);
			}
			call.account.mails.Remove(mail);
			JsonObject completion = mail["completionID"] == null ? null : Account.Find(call.account.completions, "completionID", Account.Num(mail["completionID"]));
			if (completion != null)
			{
				completion["rewardState"] = 2L;
			}
			JsonObject reply = new JsonObject { ["mailKey"] = call.N(0), ["rewardCharacterInfos"] = new JsonArray(), ["rewardItemInfos"] = new JsonArray() };
			if (Account.Num(mail["subType"]) != 0)
			{
				call.account.Grant(Account.Num(mail["subType"]), Account.Num(mail["value"]) + "," + Account.Num(mail["count"]), reply);
			}
			return reply;
		}
	}
}
