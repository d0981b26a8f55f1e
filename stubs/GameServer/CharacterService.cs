// Stand-in for the game's servers: CharacterService (the user's characters, combining, equipment slots, enchanting, selling, upgrading, ultimates).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class CharacterService
	{
		public static JsonObject getMyCharacters(Call call)
		{
			return new JsonObject { ["characters"] = call.account.characters.DeepClone() };
		}

		/// <summary>(characterKeys): those characters' rows.</summary>
		public static JsonObject getCharactersSimpleInfo(Call call)
		{
			string[] keys = call.List(0);
			return new JsonObject { ["characters"] = new JsonArray(call.account.characters.Where(c => keys.Contains((string)c["characterKey"])).Select(c => c.DeepClone()).ToArray()) };
		}

		static long Grade(Call call, JsonObject character)
		{
			return call.data.Row("DataActor", (string)character["characterID"]).L("GRADE");
		}

		/// <summary>The character a combine makes: the next form (DataActor UPGRADE_CHAR_ID), or the same one at the last form.</summary>
		static uint Combined(Call call, JsonObject target)
		{
			string next = call.data.Row("DataActor", (string)target["characterID"]).S("UPGRADE_CHAR_ID");
			return uint.Parse(next.Length > 0 ? next : (string)target["characterID"]);
		}

		static JsonObject Reply(JsonObject combined, string goods, long total)
		{
			return new JsonObject { [goods] = total, ["combineCharacterID"] = long.Parse((string)combined["characterID"]), ["combineCharacterKey"] = long.Parse((string)combined["characterKey"]) };
		}

		/// <summary>(targetKey, materialKey): both characters go into one combined character, for prices.combineCharacterByGrade gold.</summary>
		public static JsonObject combineCharacter(Call call)
		{
			Account account = call.account;
			JsonObject target = account.Character(call.S(0));
			JsonObject material = account.Character(call.S(1));
			long gold = account.Add("gold", -call.world.ExtraInfo("prices", "combineCharacterByGrade", Grade(call, target).ToString()));
			account.RemoveCharacter(target);
			account.RemoveCharacter(material);
			ChatSocketServer.Announce(Protocol.ChatMessageType.CombineCharacter, account.key, Combined(call, target));
			return Reply(account.AddCharacter(Combined(call, target)), "gold", gold);
		}

		/// <summary>
		/// (characterKey, characterID): the combine that made this character is made again, for
		/// prices.reCombineCharacterByGrade[grade - 1] cash: it gives way to another hero form of its
		/// grade (a nation's character of DataActor).
		/// </summary>
		public static JsonObject reCombineCharacter(Call call)
		{
			Account account = call.account;
			JsonObject target = account.Character(call.S(0));
			long grade = Grade(call, target);
			long cash = account.Add("cash", -call.world.ExtraInfo("prices", "reCombineCharacterByGrade", Math.Max(0, grade - 1).ToString()));
			string[] forms = call.data.Rows("DataActor").Where(r => r.L("GRADE") == grade && r.L("NATION") > 0 && r["ID"] != (string)target["characterID"]).Select(r => r["ID"]).ToArray();
			account.RemoveCharacter(target);
			return Reply(account.AddCharacter(uint.Parse(forms.Length > 0 ? forms[call.world.random.Next(forms.Length)] : (string)target["characterID"])), "cash", cash);
		}

		/// <summary>(targetKey, materialKey): opens the target's first closed equipment slot, using up the material character, for prices.openEquipmentSlotByGrade gold.</summary>
		public static JsonObject openEquipmentSlot(Call call)
		{
			Account account = call.account;
			JsonObject target = account.Character(call.S(0));
			JsonObject material = account.Character(call.S(1));
			long gold = account.Add("gold", -call.world.ExtraInfo("prices", "openEquipmentSlotByGrade", Grade(call, target).ToString()));
			char[] slots = ((string)target["openEquipmentSlot"]).ToCharArray();
			int closed = System.Array.IndexOf(slots, '0');
			if (closed >= 0)
			{
				slots[closed] = '1';
			}
			target["openEquipmentSlot"] = new string(slots);
			account.RemoveCharacter(material);
			return new JsonObject { ["gold"] = gold, ["openEquipmentSlot"] = (string)target["openEquipmentSlot"], ["materialKey"] = long.Parse((string)material["characterKey"]) };
		}

		/// <summary>(targetKey, "key,key,..."): each material enchants the target once and is used up, up to maxes.characterEnchantCountByGrade; those past it are kept.</summary>
		public static JsonObject enchantCharacter(Call call)
		{
			Account account = call.account;
			JsonObject target = account.Character(call.S(0));
			long max = call.world.ExtraInfo("maxes", "characterEnchantCountByGrade", Grade(call, target).ToString());
			JsonObject[] materials = call.List(1).Select(account.Character).Take((int)(max - Account.Num(target["enchantCount"]))).ToArray();
			foreach (JsonObject material in materials)
			{
				account.RemoveCharacter(material);
			}
			long count = System.Math.Min(max, Account.Num(target["enchantCount"]) + materials.Length);
			target["enchantCount"] = count.ToString();
			return new JsonObject { ["enchantCount"] = count };
		}

		/// <summary>("key,key,..."): those characters are sold, each for prices.sellCharacter of its grade.</summary>
		public static JsonObject sellCharacters(Call call)
		{
			Account account = call.account;
			foreach (JsonObject character in call.List(0).Select(account.Character).ToArray())
			{
				account.RemoveCharacter(character);
				account.Add("gold", call.world.ExtraInfo("prices", "sellCharacter", Grade(call, character).ToString()));
			}
			return new JsonObject { ["gold"] = account.Get("gold") };
		}

		/// <summary>
		/// (characterKey): a character at its MAX_LEVEL and maxes.characterEnchantCountByGrade takes its
		/// next form (DataActor UPGRADE_CHAR_ID), keeping its key; no price is named for it.
		/// </summary>
		public static JsonObject upgradeCharacter(Call call)
		{
			JsonObject target = call.account.Character(call.S(0));
			var actor = call.data.Row("DataActor", (string)target["characterID"]);
			if (actor.S("UPGRADE_CHAR_ID").Length == 0 || call.world.Level(actor.S("EXP_TABLE"), Account.Num(target["exp"])) < actor.L("MAX_LEVEL") || Account.Num(target["enchantCount"]) < call.world.ExtraInfo("maxes", "characterEnchantCountByGrade", actor.S("GRADE")))
			{
				throw new ApiError(Protocol.ErrorCode.ERROR_UNKNOWN);
			}
			uint id = Combined(call, target);
			target["characterID"] = id.ToString();
			call.account.book.Add(id);
			ChatSocketServer.Announce(Protocol.ChatMessageType.UpgradeCharacter, call.account.key, id);
			return new JsonObject { ["characterID"] = id };
		}

		/// <summary>(targetKey, materialKey): the material character is used up and the target's ultimate count goes up one.</summary>
		public static JsonObject ultimateCharacter(Call call)
		{
			Account account = call.account;
			JsonObject target = account.Character(call.S(0));
			JsonObject material = account.Character(call.S(1));
			account.RemoveCharacter(material);
			long count = Account.Num(target["ultimateCount"]) + 1;
			target["ultimateCount"] = count.ToString();
			return new JsonObject { ["ultimateCount"] = count, ["materialKey"] = long.Parse((string)material["characterKey"]) };
		}
	}
}
