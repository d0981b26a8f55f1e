// Stand-in for the game's servers: LoginService (sign-in of the publisher account).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class LoginService
	{
		/// <summary>
		/// (globalSessionID, channelUserID, storeType, language, bundleVersion, dataVersion, authData,
		/// serverID, branchCode, buildDate, deviceModel, facebookUID). Needs the SDK's sign-in
		/// (authData); an account is kept per channel user ID and gets a new session each time.
		/// </summary>
		public static JsonObject login(Call call)
		{
			string channelUserID = call.S(1);
			string authData = call.S(6);
			if (channelUserID.Length == 0 || authData.Length == 0)
			{
				throw new ApiError(ErrorCode.ERROR_SESSION_EXPIRED);
			}
			Account account = call.world.accounts.FirstOrDefault(a => a.channelUserID == channelUserID);
			if (account == null)
			{
				account = new Account(call.world) { key = call.world.NextKey(), channelUserID = channelUserID };
				call.world.accounts.Add(account);
			}
			account.sessionKey = Guid.NewGuid().ToString("N");
			account.loginTime = Account.Now();
			account.facebookID = call.S(11) == "0" ? string.Empty : call.S(11);
			return new JsonObject { ["accountKey"] = account.key, ["sessionKey"] = account.sessionKey, ["jaldaRexAuthData"] = authData };
		}
	}
}
