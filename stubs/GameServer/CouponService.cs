// Stand-in for the game's servers: CouponService (the settings' coupons, each good once an account).
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class CouponService
	{
		/// <summary>(code): the coupon's reward ("goodsType,value") goes to the mailbox; answers the mail key.</summary>
		public static JsonObject confirm(Call call)
		{
			string code = call.S(0).ToUpperInvariant();
			string reward;
			if (!call.server.settings.coupons.TryGetValue(code, out reward))
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			if (!call.account.coupons.Add(code))
			{
				throw new ApiError(ErrorCode.ERROR_GAME_COUPON_ALREADY);
			}
			int comma = reward.IndexOf(',');
			return new JsonObject { ["mailKey"] = call.account.AddMail(2, long.Parse(reward.Substring(0, comma)), reward.Substring(comma + 1), "UI_LABEL_COUPON", code)["mailKey"].DeepClone() };
		}
	}
}
