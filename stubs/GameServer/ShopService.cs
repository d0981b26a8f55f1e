// Stand-in for the game's servers: ShopService (DataShop purchases, packages, store receipts, the menu shop).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class ShopService
	{
		static Dictionary<string, string> Shop(Call call, int index = 0)
		{
			Dictionary<string, string> row = call.data.Row("DataShop", call.S(index));
			if (row == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			return row;
		}

		/// <summary>Spends the row's COST (times VALUE for summons and stamina) of its COST_TYPE; returns that currency's new total.</summary>
		static long Pay(Call call, Dictionary<string, string> shop, long times = 1)
		{
			return call.account.Add(Account.GoodsKey(shop.L("COST_TYPE")) ?? throw new ApiError(ErrorCode.ERROR_UNKNOWN), -shop.L("COST") * times);
		}

		/// <summary>
		/// A store purchase must come with the store's receipt (GFSDKManager's JSON) for this row's
		/// product, and each order counts once.
		/// </summary>
		static void CheckReceipt(Call call, Dictionary<string, string> shop, string purchaseData)
		{
			JsonObject receipt;
			try
			{
				receipt = JsonNode.Parse(purchaseData) as JsonObject;
			}
			catch (JsonException)
			{
				receipt = null;
			}
			string order = (string)receipt?["orderId"];
			if (receipt == null || (string)receipt["productId"] != shop.S("GOOGLE_STORE_KEY") || string.IsNullOrEmpty(order) || !call.world.orders.Add(order))
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
		}

		/// <summary>Pays for VALUE summons from the table; the reply gets costType and resultGoods.</summary>
		static List<string> Summon(Call call, string table, JsonObject reply)
		{
			Dictionary<string, string> shop = Shop(call);
			reply["costType"] = shop.L("COST_TYPE");
			reply["resultGoods"] = Pay(call, shop, shop.L("VALUE"));
			return Enumerable.Range(0, (int)shop.L("VALUE")).Select(i => call.world.Summon(table, shop.S("BONUS"))).ToList();
		}

		/// <summary>(shopID, tutorial complete): VALUE characters; in the tutorial, the nation's first hero (DataNation ACTOR_ID).</summary>
		public static JsonObject buyCharacter(Call call)
		{
			JsonObject reply = new JsonObject();
			List<JsonObject> added = Summon(call, "DataActor", reply).Select(id => call.account.AddCharacter(uint.Parse(call.N(1) != 0 ? id : call.data.Row("DataNation", ((ENation)call.account.Get("selectedNation")).ToString().ToUpper()).List("ACTOR_ID")[0]))).ToList();
			call.account.gachaCount += added.Count;
			added.ForEach(c => ChatSocketServer.Announce(ChatMessageType.GachaCharacter, call.account.key, uint.Parse((string)c["characterID"])));
			reply["characterKeys"] = string.Join(",", added.Select(c => (string)c["characterKey"]));
			reply["characterIDs"] = string.Join(",", added.Select(c => (string)c["characterID"]));
			return reply;
		}

		/// <summary>(shopID): VALUE pieces of equipment.</summary>
		public static JsonObject buyItem(Call call)
		{
			JsonObject reply = new JsonObject();
			List<string> ids = Summon(call, "DataEquipment", reply);
			ids.ForEach(id => ChatSocketServer.Announce(ChatMessageType.GachaItem, call.account.key, uint.Parse(id)));
			reply["items"] = string.Join(";", ids.SelectMany(id => call.account.AddItem(uint.Parse(id), 1)));
			return reply;
		}

		/// <summary>(shopID): VALUE stamina (category Stamina) or arena stamina (PStamina).</summary>
		public static JsonObject buyStamina(Call call)
		{
			Dictionary<string, string> shop = Shop(call);
			long cost = Pay(call, shop, shop.L("VALUE"));
			bool arena = shop.L("CATEGORY") == (long)EShopCategory.PStamina;
			return new JsonObject
			{
				["stamina"] = call.account.Add(arena ? "pstamina" : "stamina", shop.L("VALUE")), ["goodsType"] = (long)(arena ? EGoodsType.Power : EGoodsType.Stamina),
				["costGoodsType"] = shop.L("COST_TYPE"), ["cash"] = cost
			};
		}

		/// <summary>(shopID): VALUE gold for COST.</summary>
		public static JsonObject buyGold(Call call)
		{
			Dictionary<string, string> shop = Shop(call);
			Pay(call, shop);
			return new JsonObject { ["gold"] = call.account.Add("gold", shop.L("VALUE")), ["cash"] = call.account.Get("cash") };
		}

		/// <summary>(shopID): the nation (VALUE, an ENation) and its characters.</summary>
		public static JsonObject buyNation(Call call)
		{
			Dictionary<string, string> shop = Shop(call);
			long nation = shop.L("VALUE");
			long cash = Pay(call, shop);
			JsonArray keys = new JsonArray();
			foreach (string id in call.data.Row("DataNation", ((ENation)nation).ToString().ToUpper()).List("ACTOR_ID"))
			{
				keys.Add((string)call.account.AddCharacter(uint.Parse(id))["characterKey"]);
			}
			call.user["nations"] = call.account.Get("nations") | 1L << (int)nation;
			return new JsonObject { ["nations"] = call.account.Get("nations"), ["nation"] = nation, ["cash"] = cash, ["characterKeys"] = keys };
		}

		/// <summary>(requireUserLevel): learns the next nation skill for its prices.nationSkillUserLevelByIndex cash.</summary>
		public static JsonObject buyNationSkill(Call call)
		{
			long level = call.N(0);
			long index = (level - call.world.ExtraInfo("etc", "nationSkillMinUserLevel")) / Math.Max(1, call.world.ExtraInfo("etc", "nationSkillUserLevelStep"));
			long cash = call.account.Add("cash", -call.world.ExtraInfo("prices", "nationSkillUserLevelByIndex", index.ToString()));
			string[] levels = ((string)call.user["nationSkillLevels"]).Split(',');
			levels[index] = (int.Parse(levels[index]) + 1).ToString();
			call.user["nationSkillLevels"] = string.Join(",", levels);
			call.user["nationSkillUserLevel"] = level;
			return new JsonObject { ["cash"] = cash, ["targetNationSkillLevel"] = level };
		}

		public static JsonObject checkBuyCash(Call call)
		{
			Shop(call);
			return new JsonObject();
		}

		/// <summary>
		/// A cash row gives VALUE cash and its VIP_POINT; the monthly pass (VALUE {"period": days})
		/// records its end as the rewardExpiredTime of its rebuy entry ("shopID,count,expiredTime,rewardExpiredTime;...").
		/// </summary>
		static JsonObject BuyCash(Call call, Dictionary<string, string> shop)
		{
			Account account = call.account;
			string value = shop.S("VALUE");
			if (value.StartsWith("{"))
			{
				string end = DateTime.Now.AddDays((long)JsonNode.Parse(value)["period"]).ToString(Account.DateFormat);
				account.user["rebuy"] = string.Join(";", ((string)account.user["rebuy"]).Split(';', StringSplitOptions.RemoveEmptyEntries).Where(r => r.Split(',')[0] != shop["ID"]).Append(shop["ID"] + ",1,," + end));
			}
			else
			{
				account.Add("cash", long.Parse(value));
			}
			return new JsonObject { ["cash"] = account.Get("cash"), ["vipExp"] = account.Add("vipExp", shop.L("VIP_POINT")), ["bonus"] = new JsonArray() };
		}

		/// <summary>(shopID, purchaseData, cost): paid in the store.</summary>
		public static JsonObject buyCash(Call call)
		{
			Dictionary<string, string> shop = Shop(call);
			CheckReceipt(call, shop, call.S(1));
			return BuyCash(call, shop);
		}

		/// <summary>(shopID): paid with MY_CARD_COST coins.</summary>
		public static JsonObject buyCashByMyCardCoin(Call call)
		{
			Dictionary<string, string> shop = Shop(call);
			long coin = call.account.Add("myCardCoin", -shop.L("MY_CARD_COST"));
			JsonObject reply = BuyCash(call, shop);
			reply["myCardCoin"] = coin;
			return reply;
		}

		public static JsonObject getPackageShop(Call call)
		{
			return new JsonObject { ["packageShop"] = call.account.packageShop.DeepClone() };
		}

		/// <summary>The DataPackageShop row that sells this shop row; a once-only package is sold once.</summary>
		static Dictionary<string, string> PackageShop(Call call, Dictionary<string, string> shop)
		{
			Dictionary<string, string> packageShop = call.data.Rows("DataPackageShop").FirstOrDefault(r => r.List("ITEMS", ';').Contains(shop.S("EnumID")));
			if (packageShop == null || packageShop.L("REBUY_TYPE") == 0 && Account.Find(call.account.packageShop, "packageShopID", packageShop["ID"]) != null)
			{
				throw new ApiError(ErrorCode.ERROR_GAME_SOLDITEM_ALREADY);
			}
			return packageShop;
		}

		public static JsonObject checkBuyPackage(Call call)
		{
			PackageShop(call, Shop(call));
			return new JsonObject();
		}

		/// <summary>Records the package (DataPackage named by VALUE_TYPE) and mails its rewards.</summary>
		static JsonObject BuyPackage(Call call, Dictionary<string, string> shop, Dictionary<string, string> packageShop)
		{
			Account account = call.account;
			Dictionary<string, string> package = call.data.Row("DataPackage", shop.S("VALUE_TYPE"));
			uint shopKey = call.world.NextKey();
			account.packageShop.Add(new JsonObject
			{
				["packageShopID"] = packageShop["ID"], ["packageRewardID"] = package["ID"], ["packageShopKey"] = shopKey.ToString(),
				["rebuyPeriod"] = packageShop.S("REBUY_PERIOD"), ["rebuyType"] = packageShop.S("REBUY_TYPE"), ["updateDateTime"] = Account.Now()
			});
			account.AddMail(14, (long)EGoodsType.Package, package["ID"], shop.S("NAME"), shop.S("DESC"));
			return new JsonObject { ["vipExp"] = account.Add("vipExp", shop.L("VIP_POINT")), ["packageShopKey"] = shopKey.ToString(), ["serverTime"] = Account.Now() };
		}

		/// <summary>(shopID, purchaseData, cost): paid in the store.</summary>
		public static JsonObject buyPackage(Call call)
		{
			Dictionary<string, string> shop = Shop(call);
			Dictionary<string, string> packageShop = PackageShop(call, shop);
			CheckReceipt(call, shop, call.S(1));
			return BuyPackage(call, shop, packageShop);
		}

		/// <summary>(shopID): paid with MY_CARD_COST coins.</summary>
		public static JsonObject buyPackageByMyCardCoin(Call call)
		{
			Dictionary<string, string> shop = Shop(call);
			Dictionary<string, string> packageShop = PackageShop(call, shop);
			long coin = call.account.Add("myCardCoin", -shop.L("MY_CARD_COST"));
			JsonObject reply = BuyPackage(call, shop, packageShop);
			reply["myCardCoin"] = coin;
			return reply;
		}

		/// <summary>("cash&lt;N&gt;"): purchases[key] cash, paid with as many MyCard coins.</summary>
		public static JsonObject buyUserCash(Call call)
		{
			long amount = call.world.ExtraInfo("purchases", call.S(0));
			if (amount <= 0)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			call.account.Add("myCardCoin", -amount);
			return new JsonObject { ["cash"] = call.account.Add("cash", amount) };
		}

		/// <summary>("gold&lt;N&gt;.&lt;amount&gt;"): that much gold for purchases[key] cash.</summary>
		public static JsonObject buyUserGold(Call call)
		{
			long price = call.world.ExtraInfo("purchases", call.S(0));
			string[] name = call.S(0).Split('.');
			if (price <= 0 || name.Length != 2)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			long cash = call.account.Add("cash", -price);
			return new JsonObject { ["gold"] = call.account.Add("gold", long.Parse(name[1])), ["cash"] = cash };
		}

		/// <summary>etc.addCharacterInventoryCount more character slots (up to maxes.characterInventoryCount) for prices.buyCharacterInventoryCount cash; answers the slots added.</summary>
		public static JsonObject buyUserCharacterInventory(Call call)
		{
			long added = call.world.ExtraInfo("etc", "addCharacterInventoryCount");
			if (call.account.Get("characterInventoryCount") + added > call.world.ExtraInfo("maxes", "characterInventoryCount"))
			{
				throw new ApiError(ErrorCode.ERROR_GAME_MAXCHARACTERSLOT_ALREADY_FULL);
			}
			call.account.Add("cash", -call.world.ExtraInfo("prices", "buyCharacterInventoryCount"));
			call.account.Add("characterInventoryCount", added);
			return new JsonObject { ["characterInventoryCount"] = added };
		}

		/// <summary>One more (empty) deck for prices.buyDeckCount cash.</summary>
		public static JsonObject buyUserDeck(Call call)
		{
			call.account.Add("cash", -call.world.ExtraInfo("prices", "buyDeckCount"));
			call.account.Add("maxDeckCount", 1);
			return new JsonObject { ["deckKey"] = call.account.AddDeck("0,0,0,0,0") };
		}
	}
}
