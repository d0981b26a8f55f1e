// Stand-in for the game's servers: ItemService (equipment, materials, jewels).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Protocol;

namespace GameServer
{
	public static class ItemService
	{
		public static JsonObject getMyItems(Call call)
		{
			return new JsonObject { ["equipItems"] = call.account.equipItems.DeepClone(), ["materials"] = call.account.materials.DeepClone() };
		}

		static JsonObject Equipment(Call call, string equipItemKey)
		{
			JsonObject row = Account.Find(call.account.equipItems, "equipItemKey", equipItemKey);
			if (row == null)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			return row;
		}

		static long MaterialCount(Call call, string materialID)
		{
			return Account.Num(Account.Find(call.account.materials, "materialID", materialID)?["count"]);
		}

		/// <summary>(materialID, count): sells that many for prices.sellItemConstantValueByGrade gold each.</summary>
		public static JsonObject sellMaterial(Call call)
		{
			long count = call.N(1);
			call.account.AddItem((uint)call.N(0), -count);
			long price = call.world.ExtraInfo("prices", "sellItemConstantValueByGrade", call.data.Row("DataMaterial", call.S(0)).S("GRADE"));
			return new JsonObject { ["count"] = MaterialCount(call, call.S(0)), ["gold"] = call.account.Add("gold", price * count) };
		}

		/// <summary>
		/// (materialID): etc.materialUpgradeNeedCount of it become one of its UPGRADE_ITEM_ID, for the
		/// prices.upgradeMaterial gold of its kind (equipment by level, skill) and grade.
		/// </summary>
		public static JsonObject upgradeMaterial(Call call)
		{
			var material = call.data.Row("DataMaterial", call.S(0));
			long price = material.S("TYPE") == "0" ? call.world.ExtraInfo("prices", "upgradeMaterial", "equipment", material.S("LEVEL"), material.S("GRADE")) : call.world.ExtraInfo("prices", "upgradeMaterial", "skill", material.S("GRADE"));
			long need = call.world.ExtraInfo("etc", "materialUpgradeNeedCount");
			if (material.S("UPGRADE_ITEM_ID").Length == 0 || MaterialCount(call, call.S(0)) < need)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			long gold = call.account.Add("gold", -price);
			call.account.AddItem((uint)call.N(0), -need);
			string[] upgrade = call.account.AddItem((uint)material.L("UPGRADE_ITEM_ID"), 1)[0].Split(',');
			return new JsonObject
			{
				["resultMaterials"] = call.S(0) + "," + MaterialCount(call, call.S(0)), ["upgradeItemKey"] = upgrade[0], ["upgradeItemID"] = upgrade[1], ["gold"] = gold
			};
		}

		/// <summary>
		/// (characterKey, materialID): one potion gives the character etc.materialExpByLevel exp of
		/// the potion's level, up to what its MAX_LEVEL needs; isMaster is 1 when that brings it to its MAX_LEVEL.
		/// </summary>
		public static JsonObject useCharacterPotion(Call call)
		{
			JsonObject character = call.account.Character(call.S(0));
			call.account.AddItem((uint)call.N(1), -1);
			var actor = call.data.Row("DataActor", (string)character["characterID"]);
			long exp = Account.Num(character["exp"]);
			long added = call.world.CharacterExp(actor, exp + call.world.ExtraInfo("etc", "materialExpByLevel", call.data.Row("DataMaterial", call.S(1)).S("LEVEL")));
			bool master = call.world.Level(actor.S("EXP_TABLE"), exp) < actor.L("MAX_LEVEL") && call.world.Level(actor.S("EXP_TABLE"), added) >= actor.L("MAX_LEVEL");
			character["exp"] = added.ToString();
			return new JsonObject { ["remainCount"] = MaterialCount(call, call.S(1)), ["exp"] = added, ["isMaster"] = master ? 1 : 0 };
		}

		/// <summary>(equipmentKey, characterKey, slotNo): the item goes into that slot, and the one in it (unEquipItemKey, 0 for none) comes out.</summary>
		public static JsonObject equipItem(Call call)
		{
			JsonObject equipment = Equipment(call, call.S(0));
			JsonObject before = call.account.equipItems.Select(e => (JsonObject)e).FirstOrDefault(e => e != equipment && (string)e["characterKey"] == call.S(1) && (string)e["slotNo"] == call.S(2));
			if (before != null)
			{
				before["characterKey"] = "0";
			}
			equipment["characterKey"] = call.S(1);
			equipment["slotNo"] = call.S(2);
			return new JsonObject { ["characterKey"] = call.N(1), ["slotNo"] = call.N(2), ["unEquipItemKey"] = Account.Num(before?["equipItemKey"]) };
		}

		/// <summary>
		/// (equipmentKey, "id,count;..."): the materials and other pieces of equipment are used up
		/// for enchant exp, as UIEquipEnchant counts it (materials etc.materialExpByLevel times grade,
		/// potions etc.equipmentPotionExpByGrade, equipment etc.equipmentExpByLevel times grade), at
		/// prices.enchantEquipment gold of the item's level for each one used.
		/// </summary>
		public static JsonObject enchantEquipment(Call call)
		{
			Account account = call.account;
			JsonObject equipment = Equipment(call, call.S(0));
			string level = call.data.Row("DataEquipment", (string)equipment["equipItemID"]).S("LEVEL");
			long exp = Account.Num(equipment["enchantExp"]);
			JsonArray used = new JsonArray();
			string[][] items = call.S(1).Split(';', StringSplitOptions.RemoveEmptyEntries).Select(i => i.Split(',')).ToArray();
			if (items.Any(i => (call.data.Row("DataMaterial", i[0]) != null ? MaterialCount(call, i[0]) : account.equipItems.Count(e => e != equipment && (string)e["equipItemID"] == i[0] && (string)e["characterKey"] == "0")) < long.Parse(i[1])))
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			long gold = account.Add("gold", -call.world.ExtraInfo("prices", "enchantEquipment", level) * items.Sum(i => long.Parse(i[1])));
			foreach (string[] item in items)
			{
				long n = long.Parse(item[1]);
				var material = call.data.Row("DataMaterial", item[0]);
				if (material != null)
				{
					exp += n * (material.L("TYPE") == 3 ? call.world.ExtraInfo("etc", "equipmentPotionExpByGrade", material.S("GRADE")) : call.world.ExtraInfo("etc", "materialExpByLevel", material.S("LEVEL")) * material.L("GRADE"));
					string[] left = account.AddItem(uint.Parse(item[0]), -n)[0].Split(',');
					used.Add(new JsonObject { ["itemKey"] = left[0], ["itemID"] = left[1], ["count"] = left[3] });
					continue;
				}
				var data = call.data.Row("DataEquipment", item[0]);
				foreach (JsonObject piece in account.equipItems.Select(e => (JsonObject)e).Where(e => e != equipment && (string)e["equipItemID"] == item[0] && (string)e["characterKey"] == "0").Take((int)n).ToList())
				{
					exp += call.world.ExtraInfo("etc", "equipmentExpByLevel", data.S("LEVEL")) * data.L("GRADE");
					account.equipItems.Remove(piece);
					used.Add(new JsonObject { ["itemKey"] = piece["equipItemKey"].DeepClone(), ["itemID"] = item[0], ["count"] = 0 });
				}
			}
			equipment["enchantExp"] = exp.ToString();
			return new JsonObject { ["materials"] = used, ["enchantExp"] = exp, ["gold"] = gold, ["successType"] = 0 };
		}

		/// <summary>(equipmentKey): the item becomes its UPGRADE_ITEM_ID, for the prices.upgradeMaterial equipment gold of its level and grade.</summary>
		public static JsonObject upgradeEquipment(Call call)
		{
			JsonObject equipment = Equipment(call, call.S(0));
			var data = call.data.Row("DataEquipment", (string)equipment["equipItemID"]);
			if (data.S("UPGRADE_ITEM_ID").Length == 0)
			{
				throw new ApiError(ErrorCode.ERROR_UNKNOWN);
			}
			long gold = call.account.Add("gold", -call.world.ExtraInfo("prices", "upgradeMaterial", "equipment", data.S("LEVEL"), data.S("GRADE")));
			equipment["equipItemID"] = data.S("UPGRADE_ITEM_ID");
			equipment["enchantExp"] = "0";
			return new JsonObject { ["equipItemID"] = data.L("UPGRADE_ITEM_ID"), ["gold"] = gold };
		}

		/// <summary>(equipmentKey): sold for prices.sellItemConstantValueByGrade gold.</summary>
		public static JsonObject sellEquipment(Call call)
		{
			JsonObject equipment = Equipment(call, call.S(0));
			call.account.equipItems.Remove(equipment);
			long price = call.world.ExtraInfo("prices", "sellItemConstantValueByGrade", call.data.Row("DataEquipment", (string)equipment["equipItemID"]).S("GRADE"));
			return new JsonObject { ["gold"] = call.account.Add("gold", price) };
		}

		/// <summary>(equipmentKey, jewelKey, slotNo, socketIndex): the jewel leaves the inventory and sits in that socket.</summary>
		public static JsonObject equipSocket(Call call)
		{
			JsonObject equipment = Equipment(call, call.S(0));
			JsonObject jewel = Equipment(call, call.S(1));
			string[] jewels = ((string)equipment["jewels"]).Split(',');
			jewels[call.N(3)] = (string)jewel["equipItemID"];
			equipment["jewels"] = string.Join(",", jewels);
			call.account.equipItems.Remove(jewel);
			return new JsonObject { ["jewelKey"] = call.N(1) };
		}

		/// <summary>(equipmentKey, socketIndex): the jewel in that socket goes back to the inventory under a new key, for prices.unEquipSocket gold.</summary>
		public static JsonObject unEquipSocket(Call call)
		{
			JsonObject equipment = Equipment(call, call.S(0));
			string[] jewels = ((string)equipment["jewels"]).Split(',');
			string jewelID = jewels[call.N(1)];
			long gold = call.account.Add("gold", -call.world.ExtraInfo("prices", "unEquipSocket"));
			jewels[call.N(1)] = "0";
			equipment["jewels"] = string.Join(",", jewels);
			return new JsonObject { ["jewelKey"] = jewelID == "0" ? 0 : call.account.AddEquipment(uint.Parse(jewelID)), ["gold"] = gold };
		}
	}
}
