/*
 * Static helpers that turn the loaded data tables and server-sent configuration into game values.
 * They cover database loading with per-server row pruning, level and experience curves, hit-chance
 * and skill-growth formulas, and sell and buy prices. They also handle dungeon, battle area and
 * region queries, skill text, special shop refresh timing, nickname checks, reward-list UI
 * building and character list sorting. Nearly every method reads the Data* tables, so the database
 * must be loaded first through LoadLocalDatabase or LoadStreamDatabase; many also read global
 * singletons such as Root.Instance, NetworkManager.Instance with its ServerProperty.GameExtraInfos
 * lookups, and Localization.instance, which must exist at call time. No state is kept between
 * calls beyond what those tables and singletons hold.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using System.IO;
using System.Text;

/// <summary>
/// Holds only static methods and no fields, so callers use GameHelper.Method directly.
/// </summary>
public class GameHelper
{
	/// <summary>
	/// Reads the bundled table text from the Resources asset at GenerateData/data as UTF-8 and
	/// hands it to LoadStreamDatabase, which both parses it and prunes rows.
	/// </summary>
	static public void LoadLocalDatabase()
	{
		TextAsset ta = Resources.Load("GenerateData/data") as TextAsset;
		// With no asset the method logs and returns before anything is parsed, so every later
		// table lookup finds nothing.
		if(ta == null)
		{
			Debug.LogError(string.Format("File({0}) does not exist", "Data/data"));
			return;
		}
		
		MemoryStream ms = new MemoryStream(ta.bytes);
		StreamReader sr = new StreamReader(ms, Encoding.UTF8);
		LoadStreamDatabase(sr);
		// The reader and the stream are closed as soon as LoadStreamDatabase returns, so parsing
		// has to finish inside that call.
		sr.Close();
		ms.Close();
	}

	/// <summary>
	/// Parses all tables from the reader, then removes rows by their STATE value, but only when
	/// LocalRoot.Instance is null and the build's serverType is at least 1. For serverType above 1,
	/// rows with STATE 0, 1 or 2 are removed; for serverType exactly 1, only STATE 0 rows are
	/// removed. Example: rows with STATE 0, 1, 2 and 3 keep only the STATE 3 row under serverType
	/// 2, and keep the STATE 1, 2 and 3 rows under serverType 1. The same rule is repeated for
	/// actors, equipment, regions, battle areas and dungeons.
	/// </summary>
	static public void LoadStreamDatabase(StreamReader sr)
	{
		DatabaseHelper.LoadDatabase(sr);
		
		if(LocalRoot.Instance == null && (int)Root.Instance.buildSettings.serverType >= 1)
		{
			#region DataActor
			Dictionary<uint, DataActor> dicDataActor = DataActor.GetDicDataActor();
			if((int)Root.Instance.buildSettings.serverType > 1)
			{
				// ToList copies the matching pairs before the loop, so Remove does not change the
				// dictionary while it is being enumerated, which would throw
				// InvalidOperationException.
				foreach(KeyValuePair<uint, DataActor> kvp in dicDataActor.Where(kvp => (int)kvp.Value.GetSTATE() <= 2).ToList())
				{
					dicDataActor.Remove(kvp.Key);	
				}
			}
			else
			{
				foreach(KeyValuePair<uint, DataActor> kvp in dicDataActor.Where(kvp => kvp.Value.GetSTATE() == 0).ToList())
				{
					dicDataActor.Remove(kvp.Key);	
				}
			}
			#endregion

			#region DataEquipment
			Dictionary<uint, DataEquipment> dicDataEquipment = DataEquipment.GetDicDataEquipment();
			if((int)Root.Instance.buildSettings.serverType > 1)
			{
				foreach(KeyValuePair<uint, DataEquipment> kvp in dicDataEquipment.Where(kvp => (int)kvp.Value.GetSTATE() <= 2).ToList())
				{
					dicDataEquipment.Remove(kvp.Key);
				}
			}
			else
			{
				foreach(KeyValuePair<uint, DataEquipment> kvp in dicDataEquipment.Where(kvp => kvp.Value.GetSTATE() == 0).ToList())
				{
					dicDataEquipment.Remove(kvp.Key);
				}
			}
			#endregion

			#region DataRegion
			Dictionary<uint, DataRegion> dicDataRegion = DataRegion.GetDicDataRegion();
			if((int)Root.Instance.buildSettings.serverType > 1)
			{
				foreach(KeyValuePair<uint, DataRegion> kvp in dicDataRegion.Where(kvp => (int)kvp.Value.GetSTATE() <= 2).ToList())
				{
					dicDataRegion.Remove(kvp.Key);
				}
			}
			else
			{
				foreach(KeyValuePair<uint, DataRegion> kvp in dicDataRegion.Where(kvp => kvp.Value.GetSTATE() == 0).ToList())
				{
					dicDataRegion.Remove(kvp.Key);
				}
			}
			#endregion

			#region DataBattleArea
			Dictionary<uint, DataBattleArea> dicDataBattleArea = DataBattleArea.GetDicDataBattleArea();
			if((int)Root.Instance.buildSettings.serverType > 1)
			{
				foreach(KeyValuePair<uint, DataBattleArea> kvp in dicDataBattleArea.Where(kvp => (int)kvp.Value.GetSTATE() <= 2).ToList())
				{
					dicDataBattleArea.Remove(kvp.Key);
				}
			}
			else
			{
				foreach(KeyValuePair<uint, DataBattleArea> kvp in dicDataBattleArea.Where(kvp => kvp.Value.GetSTATE() == 0).ToList())
				{
					dicDataBattleArea.Remove(kvp.Key);
				}
			}
			#endregion

			#region DataDungeon
			Dictionary<uint, DataDungeon> dicDataDungeon = DataDungeon.GetDicDataDungeon();
			if((int)Root.Instance.buildSettings.serverType > 1)
			{
				foreach(KeyValuePair<uint, DataDungeon> kvp in dicDataDungeon.Where(kvp => (int)kvp.Value.GetSTATE() <= 2).ToList())
				{
					dicDataDungeon.Remove(kvp.Key);
				}
			}
			else
			{
				foreach(KeyValuePair<uint, DataDungeon> kvp in dicDataDungeon.Where(kvp => kvp.Value.GetSTATE() == 0).ToList())
				{
					dicDataDungeon.Remove(kvp.Key);
				}
			}
			#endregion
		}
	}

	/// <summary>
	/// Finds the level for an experience total from the LEVEL thresholds of a balance row, scanning
	/// from the highest index down and stopping at the first threshold the experience reaches;
	/// index i means level i+1. Example: thresholds 0, 100, 300, 600 and exp 350 fail at index 3
	/// and match at index 2, giving level 3. Experience below every threshold keeps the default of
	/// 1, and experience past the last threshold gives the threshold count as the top level.
	/// </summary>
	static public int CalculateLevel(uint balanceID, int exp)
	{
		int level = 1;
		DataBalance data = DataBalance.GetByID(balanceID);
		for(int i = data.GetLEVELCount() - 1; i >= 0; i--)
		{
			if(exp >= data.GetLEVEL(i))
			{
				level = i+1;
				break;
			}
		}

		return level;
	}

	static public int GetUserLevel(int exp)
	{
		// Player levels use the balance row with ID 1100000, the same row GetMaxExpByUserLevel
		// reads.
		return CalculateLevel(1100000, exp);
	}

	/// <summary>
	/// Returns LEVEL(level) of row 1100000, the threshold for level+1, which is where the given
	/// level ends; negative levels give 0. With thresholds 0, 100, 300, 600, level 2 returns 300.
	/// </summary>
	static public int GetMaxExpByUserLevel(int level)
	{
		int maxExp = 0;
		if(level < 0)
		{
			return maxExp;
		}
		
		DataBalance data = DataBalance.GetByID(1100000);
		return data.GetLEVEL(level);
	}

	/// <summary>
	/// Experience span of one level, as the difference of two consecutive thresholds. With
	/// thresholds 0, 100, 300, 600, level 2 gives 300 - 100 = 200; level 0 gives LEVEL(0) - 0,
	/// because GetMaxExpByUserLevel returns 0 for -1.
	/// </summary>
	static public int GetUserLevelUpNeedExp(int level)
	{
		//바로 이전 레벨의 maxExp 얻어오기
		int currentLevelMaxExp = GetMaxExpByUserLevel(level-1);
		//현재 레벨의 maxExp 얻어오기
		int nextLevelMaxExp = GetMaxExpByUserLevel(level);
		
		// 다음 레벨업에 필요한 Exp
		return nextLevelMaxExp - currentLevelMaxExp;
	}

	/// <summary>
	/// Resolves the actor's EXP_TABLE balance row and runs CalculateLevel on it; a missing actor or
	/// table yields level 1 rather than an error.
	/// </summary>
	static public int GetCharacterLevel(uint id, int exp)
	{
		int level = 1;
		DataActor data = DataActor.GetByID(id);
		if(data == null)
		{
			return level;
		}
		
		DataBalance balance = data.GetEXP_TABLE();
		if(balance == null)
		{
			return level;
		}
		
		return GameHelper.CalculateLevel(balance.GetID(), exp);
	}

	/// <summary>
	/// Inverse of GetCharacterLevel: returns the threshold LEVEL(level-1), the least experience
	/// that CalculateLevel maps to the given level. With thresholds 0, 100, 300, 600, level 3
	/// returns 300, and CalculateLevel on 300 gives 3 again. Levels of 0 or below and missing actor
	/// or table data give 0.
	/// </summary>
	static public int GetCharacterExpByLevel(uint id, int level)
	{
		int exp = 0;
		if(level <= 0)
		{
			return exp;
		}
		
		DataActor data = DataActor.GetByID(id);
		if(data == null)
		{
			return exp;
		}
		
		DataBalance balance = data.GetEXP_TABLE();
		if(balance == null)
		{
			return exp;
		}

		return balance.GetLEVEL(level-1);
	}
	
	/// <summary>
	/// Hit chance is (8500 + (hit - dodge) * 0.2) / 10000, so equal values give 0.85 and a hit
	/// value 500 above the dodge gives 0.86. The 0.25 floor is reached once dodge exceeds hit by
	/// 30000. Nothing caps the top, so a hit lead above 7500 returns values over 1.
	/// </summary>
	static public float GetHitChance(float hitValue, float receiverDodgeValue)
	{
		float hitChance = (8500f + (hitValue - receiverDodgeValue) * 0.2f) * 0.01f * 0.01f;
		if(hitChance < 0.25f)
		{
			// 최대 회피율 75%
			hitChance = 0.25f;
		}
		
		return hitChance;
	}
	
	/// <summary>
	/// Chance is 1 minus the gap between ownerLevel/7 and skillLevel/9. Owner level 7 with skill
	/// level 9 gives 1 - (1 - 1) = 1; owner level 14 with skill level 9 gives 0, which is raised to
	/// the 0.25 floor. An owner whose ratio is below the skill's gets values above 1, since no
	/// upper clamp is applied.
	/// </summary>
	static public float GetSkillHitChance(int ownerLevel, int skillLevel)
	{
		float hitChance = 1f - 1f * (((float)ownerLevel / 7f) - ((float)skillLevel / 9f));
		if(hitChance < 0.25f)
		{
			// 최대 회피율 75%
			hitChance = 0.25f;
		}
		return hitChance;
	}
		
	/// <summary>
	/// Owner level whose ratio equals the skill's in GetSkillHitChance: skillLevel * 7 / 9,
	/// truncated toward zero and raised to at least 1. Skill level 18 gives 14; skill level 1 gives
	/// 0.77, which truncates to 0 and is raised to 1. GetSkillDesc fills its [L] and [A] markers
	/// from this value.
	/// </summary>
	static public int GetMaxHitChanceLevel(int skillLevel)
	{
		int level = (int)(((float)skillLevel / 9f) * 7f);
		if(level <= 0)
		{
			level = 1;
		}
		return level;
	}
	
	/// <summary>
	/// Growth factor level^2.3 / 31400 + 0.008, which GetSkillDesc multiplies with a skill's base
	/// value. Level 0 gives 0.008; level 10 gives about 199.5 / 31400 + 0.008, roughly 0.01435.
	/// </summary>
	static public float GetSkillLevelGrowValue(float skillLevel)
	{
		return Mathf.Pow(skillLevel, 2.3f) / 31400 + 0.008f;
	}

	/// <summary>
	/// Reads the two-digit level stored for skill slot index in a string of concatenated pairs,
	/// where slot i occupies characters 2i and 2i+1. Example: "010503" with index 1 reads "05" and
	/// returns 5. Null or empty strings and slots past the end return 0, and a negative index
	/// returns 1. A pair that is not two digits makes int.Parse throw FormatException.
	/// </summary>
	static public int GetSkillLevelByString(string strSkillLevel, int index)
	{
		if(string.IsNullOrEmpty(strSkillLevel))
		{
			return 0;
		}
		
		if(index < 0)
		{
			return 1;
		}
		
		char[] levels = strSkillLevel.ToCharArray();
		if(levels.Length <= index)
		{
			return 0;
		}
		
		int currentIndex = index * 2;
		
		if(levels.Length <= currentIndex + 1)
		{
			return 0;
		}

		StringBuilder sb = new StringBuilder();
		sb.Append(levels[currentIndex]);
		sb.Append(levels[currentIndex + 1]);
		
		return int.Parse(sb.ToString());
	}

	/// <summary>
	/// Scans upward from the level after currentVIPLevel for the first level whose LEVEL value is
	/// strictly greater than the current one, returning -1 when there is none. Values 0, 0, 1, 1, 2
	/// with current level 1 compare against 0 and return 2. currentVIPLevel must be a valid index,
	/// since it is read before the loop.
	/// </summary>
	static public int GetNextVIPBenefitLevel(int currentVIPLevel, DataBalance data)
	{
		int benefit = data.GetLEVEL(currentVIPLevel);
		for(int i = currentVIPLevel + 1; i < data.GetLEVELCount(); i++)
		{
			if(data.GetLEVEL(i) > benefit)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Zero-based position of a dungeon ID counted from 800001, so 800005 gives 4. Without user
	/// info the 800001 base is used as well.
	/// </summary>
	static public int GetNormalDungeonIndex(uint id)
	{
		int index = (int)id - 800001;
		if(Root.Instance.UserInfo != null)
		{
			if(!Root.Instance.UserInfo.isCompleteTutorial)
			{
				// 첫 튜토리얼 영역때문에 인덱스 계산 필요!!
				index = (int)id - 850001;
			}
		}
		return index;
	}

	/// <summary>
	/// Logs the ID and returns false when no actor row exists.
	/// </summary>
	static public bool isValidCharacterData(uint id)
	{
		DataActor data = DataActor.GetByID(id);
		if(data == null)
		{
			Debug.LogError("not exist charData : " + id);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Copies a character record, whose values are all strings, into charInfo. An unknown
	/// characterID is logged and replaced by actor 104001 so the rest of the record still loads.
	/// Every key except selectedDeckKey must be present and parseable, because the Parse calls
	/// throw on missing or malformed text. createDate is read with the invariant culture, so the
	/// device locale does not change how the date text is interpreted.
	/// </summary>
	static public void SetCharInfoByHashtable(CharInfo charInfo, Hashtable character)
	{
		uint id = uint.Parse((string)character["characterID"]);
		DataActor actor = DataActor.GetByID(id);
		if(actor == null)
		{
			Debug.LogError("SetCharInfoByHashtable() DataActor is null... replace FAIRY_UNTRING01!");
			id = 104001;
		}
		charInfo.ID = id;
		charInfo.Exp = int.Parse((string)character["exp"]);
		charInfo.LvEnchant = int.Parse((string)character["enchantCount"]);
		charInfo.EnchantPoint = float.Parse((string)character["enchantPoint"]);
		charInfo.SkillLevel = (string)character["skillLevel"];
		charInfo.OpenEquipmentSlot = (string)character["openEquipmentSlot"];
		charInfo.ultimate = int.Parse((string)character["ultimateCount"]);

		// When selectedDeckKey is absent, charInfo keeps whatever SelectedDeckKey it already held.
		if(character["selectedDeckKey"] != null)
		{
			charInfo.SelectedDeckKey = int.Parse((string)character["selectedDeckKey"]);
		}
		charInfo.CreateDate = Convert.ToDateTime((string)character["createDate"], System.Globalization.CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// Exact, case-sensitive match against fixed boss prefab names: variants 02 to 04 of five boss
	/// characters.
	/// </summary>
	static public bool IsNeedRaidPrefabName(string name)
	{
		switch(name)
		{
		case "Human_Baraka02": 	// 수라 레이도 보스
		case "Human_Baraka03":
		case "Human_Baraka04":
		case "Elf_Bathory02": 	// 암살 레이도 보스
		case "Elf_Bathory03":
		case "Elf_Bathory04":
		case "Human_Xiakhan02":	// 거너 레이드 보스
		case "Human_Xiakhan03":
		case "Human_Xiakhan04":
		case "Human_Rachel02": 	// 치유 레이드 보스
		case "Human_Rachel03":
		case "Human_Rachel04":
		case "Human_Rera02": 	// 마법 레이드 보스
		case "Human_Rera03":
		case "Human_Rera04":
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// True only for those boss prefabs inside a battle scene, and then only when the SkillMotion
	/// setting is on or the scene is a raid battle; every other prefab returns false.
	/// </summary>
	static public bool isSkillMotionOff(string name)
	{
		if(IsNeedRaidPrefabName(name) && SceneManager.Instance.isBattleScene)
		{	
			if(SettingPrefs.Instance.SkillMotion || SceneManager.Instance.isBattleRaidScene)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Maps a quest ID string to its completion type; unknown IDs give ECompletionType.None.
	/// </summary>
	static public ECompletionType GetCompletionTypeByGoogleQuest(string questID)
	{
		switch(questID)
		{
		case "QUEST_ID_CLEAR_DUNGEON": return ECompletionType.ClearDungeon;
		case "QUEST_ID_ENCHANT_EQUIPMENT": return ECompletionType.EnchantEquipment;
		case "QUEST_ID_CLEAR_RAID": return ECompletionType.ClearRaid;
		case "QUEST_ID_VICTORY_ARENA": return ECompletionType.VictoryArena;
		case "QUEST_ID_CLEAR_DAYS_DUNGEON": return ECompletionType.ClearDaysDungeon;
		case "QUEST_ID_SEND_PRESENT": return ECompletionType.SendPresent;
		}
		return global::ECompletionType.None;
	}

	/// <summary>
	/// Maps a leaderboard type to its ID string; types not listed give null.
	/// </summary>
	static public string GetLeaderboardIDByGoogleLeaderboardType(EGoogleLeaderboardType type)
	{
		switch(type)
		{
		case EGoogleLeaderboardType.UserEXP: return "LEADERBOARD_ID_USER_EXP";
		case EGoogleLeaderboardType.Arena: return "LEADERBOARD_ID_ARENA";
		case EGoogleLeaderboardType.Gold: return "LEADERBOARD_ID_GOLD";
		}
		return null;
		
	}
	
	/// <summary>
	/// True for the listed currency-style goods; SetRewardItem uses this to decide whether a reward
	/// entry shows its value as label text.
	/// </summary>
	static public bool IsGoods(EGoodsType type)
	{
		switch(type)
		{
		case EGoodsType.Gold:
		case EGoodsType.Cash:
		case EGoodsType.AllyPoint:
		case EGoodsType.SkullRing:
		case EGoodsType.Gem:
		case EGoodsType.Stamina:
		case EGoodsType.PStamina:
		case EGoodsType.Trophy:
		case EGoodsType.Silver:
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Classifies an item ID by integer division by 100000: 4 gives Equipment, 1 gives Character,
	/// 22 gives Material, and anything else falls back to Gold. Example: 104001 / 100000 is 1, so
	/// Character; 2200015 / 100000 is 22, so Material; 800001 gives 8 and is treated as Gold.
	/// </summary>
	static public EGoodsType GetGoodsTypeByID(uint id)
	{
		switch((id / 100000))
		{
		case 4:
		{
			return EGoodsType.Equipment;
		}
		case 1:
		{
			return EGoodsType.Character;
		}
		case 22:
		{
			return EGoodsType.Material;
		}
		default:
		{
			return EGoodsType.Gold;
		}
		}
		
	}
	
	/// <summary>
	/// Same ID ranges as GetGoodsTypeByID, returned as a battle reward type; GetSellItemPrice and
	/// GetBuyItemPrice choose their price formula from this.
	/// </summary>
	static public EBattleRewardType GetBattleRewardTypeByID(uint id)
	{
		switch((id / 100000))
		{
		case 4:
		{
			return EBattleRewardType.Equipment;
		}
		case 1:
		{
			return EBattleRewardType.Character;
		}
		case 22:
		{
			return EBattleRewardType.Material;
		}
		default:
		{
			return EBattleRewardType.Gold;
		}
		}
	}
	
	/// <summary>
	/// Classifies by the prefix of an enum ID: "M_" is material, "E_" is equipment, and everything
	/// else is treated as a character. The string must have at least two characters, or indexing
	/// throws IndexOutOfRangeException.
	/// </summary>
	static public EBattleRewardType GetBattleRewardTypeByEnumID(string enumID)
	{
		if(enumID[0] == 'M' && enumID[1] == '_')
		{
			return EBattleRewardType.Material;
		}
		else if(enumID[0] == 'E' && enumID[1] == '_')
		{
			return EBattleRewardType.Equipment;
		}
		
		return EBattleRewardType.Character;
	}

	/// <summary>
	/// Resolves an enum ID to a numeric ID through the table its prefix selects. Only the character
	/// branch logs a missing row, and each lookup result is passed straight to GetID.
	/// </summary>
	static public uint GetItemIDByEnumID(string enumID)
	{
		uint id = 0;
		EBattleRewardType type = GetBattleRewardTypeByEnumID(enumID);
		switch(type)
		{
		case EBattleRewardType.Character:
		{
			DataActor actor = DataActor.GetByEnumID(enumID);
			if(actor == null)
			{
				Debug.LogError(enumID);
			}
			id = actor.GetID();
		}break;
		
		case EBattleRewardType.Equipment:
		{
			DataEquipment item = DataEquipment.GetByEnumID(enumID);
			id = item.GetID();
		}break;
		
		case EBattleRewardType.Material:
		{
			DataMaterial material = DataMaterial.GetByEnumID(enumID);
			id = material.GetID();
		}break;
		}
		
		return id;
	}

	/// <summary>
	/// Same prefix dispatch as GetItemIDByEnumID, built on IsEquipmentByEnumID and
	/// IsMaterialByEnumID, with a logged message for a missing row in each of the three tables.
	/// SetRewardItem calls this when a reward value is not numeric.
	/// </summary>
	static public uint GetIDByEnumID(string enumID)
	{
		uint itemID = 0;
		if(GameHelper.IsEquipmentByEnumID(enumID))
		{
			DataEquipment item = DataEquipment.GetByEnumID(enumID);
			if(item == null)
			{
				Debug.LogError("Not Exist DataEquipment :" + enumID);
			}
			itemID = item.GetID();
		}
		else if(GameHelper.IsMaterialByEnumID(enumID))
		{
			DataMaterial material = DataMaterial.GetByEnumID(enumID);
			if(material == null)
			{
				Debug.LogError("Not Exist DataMaterial :" + enumID);
			}
			itemID = material.GetID();
		}
		else
		{
			DataActor actor = DataActor.GetByEnumID(enumID);
			if(actor == null)
			{
				Debug.LogError("Not Exist DataActor :" + enumID);
			}
			itemID = actor.GetID();
		}
		
		return itemID;
	}
	
	/// <summary>
	/// Requires at least two characters, as does IsMaterialByEnumID.
	/// </summary>
	static public bool IsEquipmentByEnumID(string enumID)
	{
		return (enumID[0] == 'E' && enumID[1] == '_');
	}

	static public bool IsMaterialByEnumID(string enumID)
	{
		return (enumID[0] == 'M' && enumID[1] == '_');
	}

	/// <summary>
	/// Works out a gold amount per item category, then converts it into the requested goods type.
	/// Every factor comes from the prices section of the server configuration, so
	/// NetworkManager.Instance must be available. Items whose ID falls in no known range, and
	/// material subtypes without a branch, keep price 0 and return 0.
	/// </summary>
	static public int GetSellItemPrice(uint id, EGoodsType type)
	{
		int price = 0;
		float constantValue = 0;
		float goldValue = 0;
		float exponentialValue = 0;

		EBattleRewardType itemType = GameHelper.GetBattleRewardTypeByID(id);
		switch(itemType)
		{
		// Characters sell for a flat amount read per actor grade.
		case EBattleRewardType.Character:
		{
			DataActor actor = DataActor.GetByID(id);
			/*
				판매가 = 캐릭터 판매시 해당 캐릭터의 GRADE에 해당된느 gold값
			*/
			price = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "sellCharacter", actor.GetGRADE().ToString());
		}break;

		// Equipment price is gradeValue * value1 * round(value2 ^ (LEVEL * value3)). Example:
		// grade value 100, value1 1.5, value2 2, value3 0.5 and level 4 give 2^2 = 4 and a price
		// of 600. The power is rounded before multiplying, so with value2 at 1.1 and an exponent
		// of 1 the factor 1.1 rounds down to 1.
		case EBattleRewardType.Equipment:
		{
			DataEquipment item = DataEquipment.GetByID(id);
			int itemGoldValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "sellItemConstantValueByGrade", item.GetGRADE().ToString());
			constantValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellEquipmentConstantValue1");
			goldValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellEquipmentConstantValue2");
			exponentialValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellEquipmentConstantValue3");
			double price_GoldValue = System.Math.Pow(goldValue, (item.GetLEVEL() * exponentialValue));
			price_GoldValue = Math.Round(price_GoldValue, 0, MidpointRounding.AwayFromZero);
			price = (int)(itemGoldValue * constantValue * price_GoldValue);
		}break;

		// Materials share the grade value read from sellItemConstantValueByGrade, then apply a
		// formula chosen by material subtype.
		case EBattleRewardType.Material:
		{
			DataMaterial material = DataMaterial.GetByID(id);

			int itemGoldValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "sellItemConstantValueByGrade", material.GetGRADE().ToString());
			switch((EMaterialType)material.GetTYPE())
			{
			// For equipment materials, value1 is the base and value2 scales the exponent:
			// gradeValue * round(value1 ^ (LEVEL * value2)), truncated to int.
			case EMaterialType.Equipment:
			{
				constantValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellMaterialEquipmentConstantValue1");
				goldValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellMaterialEquipmentConstantValue2");
				double price_GoldValue = System.Math.Pow((float)constantValue, (material.GetLEVEL() * goldValue));
				price_GoldValue = Math.Round(price_GoldValue, 0, MidpointRounding.AwayFromZero);
				price = (int)(itemGoldValue * price_GoldValue);
			}break;
			
			// This branch and the potion and ticket branches below multiply the grade value by one
			// constant and truncate toward zero, so 120 * 0.25 gives 30.
			case EMaterialType.Character:
			{
				constantValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellMaterialCharacterConstantValue1");
				price = (int)(itemGoldValue * constantValue);
			}break;
			
			case EMaterialType.Skill:
			{
				constantValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellMaterialSkillConstantValue1");
				price = (int)(itemGoldValue * constantValue);
			}break;
				
			case EMaterialType.CharacterPotion:
			{
				constantValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellCharacterPosionConstantValue1");
				/*
				판매가 = sellItemConstantValueByGrade[GRADE] * sellCharacterPosionConstantValue1
				*/
				price = (int)(itemGoldValue * constantValue);
			}break;
			
			case EMaterialType.EquipmentPotion:
			{
				constantValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellEquipmentPosionConstantValue1");
				/*
				판매가 = sellItemConstantValueByGrade[GRADE] * sellEquipmentPosionConstantValue1
				*/
				price = (int)(itemGoldValue * constantValue);
			}break;
			
			case EMaterialType.DungeonTicket:
			{
				constantValue = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "sellDungeonTicketConstantValue1");
				/*
				판매가 = sellItemConstantValueByGrade[GRADE] * sellDungeonTicketConstantValue1
				*/
				price = (int)(itemGoldValue * constantValue);
			}break;
			
			// Antiquities ignore the grade value and read their price directly per grade.
			case EMaterialType.Antiquity:
			{
				price = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "sellAntiquityConstantValue1", material.GetGRADE().ToString());
			}break;
				
			// Event materials have one flat price regardless of grade or level.
			case EMaterialType.EventMaterial:
			{
				price = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "sellEventMaterialValue1");
			}break;
			}
		}break;
		}
		
		// The exchange rate entry is keyed by the goods type's numeric value written as a string.
		float currencyExchangeRate = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("etc", "goodsExchangeRate", ((int)type).ToString());
		
		// Rounds half away from zero after conversion: price 600 at rate 0.015 gives 9, and price
		// 600 at rate 0.0025 gives 1.5, which becomes 2.
		return (int)Math.Round((price * currencyExchangeRate), 0, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Reads an ArrayList from the config path args[0]/args[1] and returns one element converted to
	/// T. Three arguments index that list with args[2]; four arguments take the inner list at
	/// args[2] and index it with args[3]. Example: ("prices", "buyEquipmentGoldByLevel", 3, 2)
	/// returns element 2 of inner list 3. Index arguments are turned into strings and parsed with
	/// int.Parse, so each must format as an integer; any other argument count returns default(T).
	/// </summary>
	static public T GameExtraInfoFromArrayList<T>(params object[] args)
	{
		ArrayList list = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>(args[0].ToString(), args[1].ToString());
		if(args.Length == 3)
		{
			return (T)System.Convert.ChangeType(list[int.Parse(args[2].ToString())], typeof(T));	
		}
		else if(args.Length == 4)
		{
			ArrayList data = (ArrayList)list[int.Parse(args[2].ToString())];
			return (T)System.Convert.ChangeType(data[int.Parse(args[3].ToString())], typeof(T));
		}
		
		return default(T);
	}

	/// <summary>
	/// Buy price is a gacha-grade constant times a gold amount from a level and grade table,
	/// converted with the same exchange rate as selling. count multiplies the already rounded unit
	/// price: a unit of 333 at rate 0.01 gives 3.33, rounded to 3, so 5 items cost 15 and not a
	/// rounded 16.65. Material subtypes without a branch, such as DungeonTicket and EventMaterial,
	/// and unknown ID ranges price at 0.
	/// </summary>
	static public int GetBuyItemPrice(uint id, EGoodsType type, int count = 1)
	{
		int price = 0;
		float constantValue = 0;
		float goldValue = 0;
		
		EBattleRewardType itemType = GetBattleRewardTypeByID(id);
		switch(itemType)
		{
		case EBattleRewardType.Character:
		{
			DataActor actor = DataActor.GetByID(id);

			// Character price is the constant picked by GACHA_GRADE times the gold picked by
			// GRADE, truncated to int.
			constantValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyCharacterConstantValueByGachaGrade", actor.GetGACHA_GRADE());
			goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyCharacterGoldByGrade", actor.GetGRADE());
			price = (int)(constantValue * goldValue);
		}break;
			
		case EBattleRewardType.Equipment:
		{
			DataEquipment item = DataEquipment.GetByID(id);

			constantValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyEquipmentConstantValueByGachaGrade", item.GetGACHA_GRADE());
			// Four arguments: the table is indexed first by item LEVEL, then by GRADE.
			goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyEquipmentGoldByLevel", item.GetLEVEL(), item.GetGRADE());
			price = (int)(constantValue * goldValue);
		}break;
			
		case EBattleRewardType.Material:
		{
			DataMaterial material = DataMaterial.GetByID(id);

			float itemConstantValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyMaterialConstantValueByGachaGrade", material.GetGACHA_GRADE());
			switch((EMaterialType)material.GetTYPE())
			{
			case EMaterialType.Equipment:
			{
				goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyMaterialGoldOfEquipmentByLevel", material.GetLEVEL(), material.GetGRADE());
				price = (int)(itemConstantValue * goldValue);
			}break;
				
			case EMaterialType.Character:
			{
				goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyMaterialGoldOfCharacterByLevel", material.GetLEVEL(), material.GetGRADE());
				price = (int)(itemConstantValue * goldValue);
			}break;

			case EMaterialType.Skill:
			{
				goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyMaterialGoldOfSkillByLevel", material.GetLEVEL(), material.GetGRADE());
				price = (int)(itemConstantValue * goldValue);
			}break;

			case EMaterialType.Antiquity:
			{
				goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyMaterialGoldOfAntiquityByLevel", material.GetLEVEL(), material.GetGRADE());
				price = (int)(itemConstantValue * goldValue);
			}break;
				
			case EMaterialType.CharacterPotion:
			{
				// Potions are priced by level only, so their table is a flat list rather than
				// level by grade.
				goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyMaterialGoldOfCharacterPotionByLevel", material.GetLEVEL());
				price = (int)(itemConstantValue * goldValue);
			}break;
			
			case EMaterialType.EquipmentPotion:
			{
				goldValue = GameHelper.GameExtraInfoFromArrayList<float>("prices", "buyMaterialGoldOfEquipmentPotionByLevel", material.GetLEVEL());
				price = (int)(itemConstantValue * goldValue);
			}break;

			}
		}break;
		}
		
		float currencyExchangeRate = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("etc", "goodsExchangeRate", ((int)type).ToString());

		return (int)Math.Round((price * currencyExchangeRate), 0, MidpointRounding.AwayFromZero) * count;
	}
	
	/// <summary>
	/// Price of using an item as upgrade material, read from prices/upgradeMaterial and indexed by
	/// the item's GRADE ordinal. Equipment uses the list for its LEVEL, while every material uses
	/// the single skill list, whatever its subtype. Other ID ranges return 0.
	/// </summary>
	static public int GetPriceOfUpgradeMaterial(uint id)
	{
		int price = 0;
		
		if(GetGoodsTypeByID(id) == EGoodsType.Equipment)
		{
			DataEquipment data = DataEquipment.GetByID(id);
			ArrayList list = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("prices", "upgradeMaterial", "equipment", data.GetLEVEL().ToString());
			price = int.Parse(list[(int)data.GetGRADE()].ToString());
		}
		else if(GetGoodsTypeByID(id) == EGoodsType.Material)
		{
			DataMaterial data = DataMaterial.GetByID(id);
			ArrayList list = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("prices", "upgradeMaterial", "skill");
			price = int.Parse(list[(int)data.GetGRADE()].ToString());	
		}
		
		return price;
	}

	/// <summary>
	/// Reads the cap for a grade from the server list maxes/skillLevelByGrade. The element is
	/// unboxed as long before narrowing, so the list must hold long values; a boxed int would throw
	/// InvalidCastException. With no NetworkManager the cap falls back to 3 plus the grade's
	/// ordinal, for example 5 for ordinal 2.
	/// </summary>
	static public int GetMaxSkillLevel(EGrade grade)
	{
		if(NetworkManager.Instance != null)
		{
			ArrayList list = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("maxes", "skillLevelByGrade");
			int level = (int)(long)list[(int)grade];
			return level;
		}
		else
		{
			return 3 + (int)grade;
		}
	}

	/// <summary>
	/// Chooses the material group for raising a skill from currentLV. Level 0 uses special group 0,
	/// and any level ending in 9 uses special group (currentLV + 1) / 10, so 9 uses group 1 and 19
	/// uses group 2. All other levels use the common group.
	/// </summary>
	static public DataMaterialGroup GetSkillUPMaterialGroup(uint skillID, int currentLV)
	{
		DataSkill skill = DataSkill.GetByID(skillID);

		DataMaterialGroup mateiralGroup;

		// A군
		if(currentLV == 0)
		{
			mateiralGroup = skill.GetLVUP_MATERIAL_GROUP_ID(currentLV);
		}
		// 스킬 특별 재료 필요
		else if(currentLV % 10 == 9)
		{
			mateiralGroup = skill.GetLVUP_MATERIAL_GROUP_ID((currentLV + 1)/10);
		}
		else // 공통스킬북 재료를 사용해서 업그레이드 함
		{
			mateiralGroup = skill.GetLVUP_COMMON_MATERIAL_GROUP_ID();
		}
		
		return mateiralGroup;
	}
	
	/// <summary>
	/// Builds a skill's display text from its DESC template for currentLV, appending next-level
	/// values through the UI_LABEL_SKILL_NEXT_VALUE format when showNextValue is set and currentLV
	/// is above 0. The template is split on single spaces, and plain words are appended after a
	/// space, so the result starts with a space. Words starting with '{' are placeholders: a
	/// computed value followed by any text after the closing '}'. After that pass, the [L], [L+1]
	/// and [A] markers are replaced with hit-chance numbers.
	/// </summary>
	static public string GetSkillDesc(uint skillID, int currentLV, bool showNextValue = false)
	{
		DataSkill skill = DataSkill.GetByID(skillID);

		int val = 0;
		string descValue = string.Empty;
		string[] tokens = skill.GetDESC().Split(' ');
		foreach(var token in tokens)
		{
			// An empty token, produced by two spaces in a row or by a leading or trailing space,
			// makes token[0] throw IndexOutOfRangeException, so templates must use single spaces
			// between words.
			if(token[0] == ('{'))
			{
				string convertedToken = token.Replace("{", string.Empty);
				// Example: "{10}%" loses its brace and splits on '}' into "10" and "%"; part 0 is
				// the numeric value and later parts are copied as they are.
				string[] splitToken = convertedToken.Split('}');
				for(int i = 0; i < splitToken.Length; i++)
				{
					if(i == 0)
					{
						descValue += " ";

						if(splitToken[i][0] == '$')
						{
							// A '$' placeholder shows the duration: DURATION_TIME plus
							// DURATION_TIME_LEVELVALUE for every level past 1, with levels of 0 or
							// below using the base duration. A base of 5 with 0.5 per level gives
							// 6 at level 3; the next value uses level 3 directly and gives 6.5.
							descValue += (skill.GetDURATION_TIME() + (skill.GetDURATION_TIME_LEVELVALUE() * (currentLV <= 0 ? 0 : currentLV-1))).ToString();
							if(currentLV > 0)
							{
								if(showNextValue)
								{
									descValue += string.Format(Localization.instance.Get("UI_LABEL_SKILL_NEXT_VALUE"), (skill.GetDURATION_TIME() + (skill.GetDURATION_TIME_LEVELVALUE() * (currentLV))).ToString());
								}
							}
						}
						else
						{
							// Each numeric placeholder consumes the next VALUE_DESC entry in
							// order, so non-'$' placeholders and VALUE_DESC entries must line up
							// one to one.
							float baseValue = float.Parse(skill.GetVALUE_DESC(val));
							float levelGrowValue = GetSkillLevelGrowValue(currentLV);
							float nextLevelGrowValue = GetSkillLevelGrowValue(currentLV+1);

							// A '.' in the placeholder number selects float output with up to
							// three decimals; otherwise the sum is truncated to an int. Example:
							// "{10}" with base value 100 at level 10 gives 10 + 100 * 0.01435,
							// about 11.44, shown as 11.
							if(splitToken[i].IndexOfAny(new char[] {'.'}) >= 0)
							{
								descValue += (float.Parse(splitToken[i]) + (baseValue * levelGrowValue)).ToString("#0.###");
								if(currentLV > 0)
								{
									if(showNextValue)
									{
										descValue += string.Format(Localization.instance.Get("UI_LABEL_SKILL_NEXT_VALUE"), (float.Parse(splitToken[i]) + (baseValue * (nextLevelGrowValue))).ToString("#0.###"));
									}
								}
							}
							else
							{
								descValue += ((int)(int.Parse(splitToken[i]) + (baseValue * (float)levelGrowValue))).ToString();
								if(currentLV > 0)
								{
									if(showNextValue)
									{
										descValue += string.Format(Localization.instance.Get("UI_LABEL_SKILL_NEXT_VALUE"), ((int)(int.Parse(splitToken[i]) + (baseValue * (float)(nextLevelGrowValue)))).ToString());
									}
								}
							}

							// Advances only after a non-'$' placeholder, which keeps VALUE_DESC
							// aligned with the numeric placeholders.
							++val;
						}
					}
					else
					{
						descValue += splitToken[i];
					}
				}
			}
			else
			{
				descValue = descValue + " " + token;
			}
		}

		// Markers are filled from GetMaxHitChanceLevel(currentLV). At level 9 that gives 7, so
		// [L+1] becomes 8 and [A] uses GetSkillHitChance(8, 9) = 1 - (8/7 - 1), about 0.857,
		// formatted with "##" as 86%.
		int maxHitChanceLevel = GetMaxHitChanceLevel(currentLV);
		descValue = descValue.Replace("[L]", maxHitChanceLevel.ToString());
		descValue = descValue.Replace("[L+1]", (maxHitChanceLevel + 1).ToString());
		descValue = descValue.Replace("[A]", (GameHelper.GetSkillHitChance((maxHitChanceLevel + 1), currentLV) * 100f).ToString("##") + "%");

		return descValue;
	}

	/// <summary>
	/// Cooldown is OCCUR_COOLTIME plus OCCUR_COOLTIME_LEVELVALUE times currentLV; unlike the
	/// duration in GetSkillDesc, the level is not reduced by 1. A base of 10 with -0.5 per level
	/// shows 8 at level 4, and the next value shows 7.5. A total of 0 together with a DURATION_TIME
	/// of -1 shows the no-cooldown text instead, and a missing skill returns the literal
	/// "cool_time_desc".
	/// </summary>
	static public string GetSkillCoolTimeDesc(uint skillID, int currentLV, bool showNextValue = false)
	{
		DataSkill skill = DataSkill.GetByID(skillID);
		if(skill != null)
		{
			float defaultCoolTime = skill.GetOCCUR_COOLTIME();
			float growValue = skill.GetOCCUR_COOLTIME_LEVELVALUE();
			if(Math.Abs(growValue) > 0)
			{
				defaultCoolTime += (growValue * currentLV);
			}
			
			if(defaultCoolTime == 0 && skill.GetDURATION_TIME() == -1)
			{
				return Localization.instance.Get("SKILL_NONCOOLTIME_DESC");
			}

			string coolTimeDesc = string.Format(Localization.instance.Get("SKILL_COOLTIME_DESC"), defaultCoolTime.ToString("#0.##"));
			if(Math.Abs(growValue) > 0  && currentLV > 0)
			{
				if(showNextValue)
				{		
					defaultCoolTime = skill.GetOCCUR_COOLTIME() + (growValue * (currentLV + 1));

					coolTimeDesc += "\n";
					coolTimeDesc += string.Format(Localization.instance.Get("UI_LABEL_SKILL_COOLTIME_NEXT_VALUE"), (defaultCoolTime).ToString("#0.##"));
				}
			}
			return coolTimeDesc;
		}

		return "cool_time_desc";
	}

	/// <summary>
	/// Returns the localization row ID of a wave battle script for a dungeon, or 0 when no script
	/// should play. Nothing plays when the user has no last dungeon, or, outside replays, when
	/// dungeonID is below the last dungeon's ID. The row is found by an enum ID such as
	/// WAVE_BATTLESCRIPT_START_800003_Green, built from the dungeon ID and the selected nation's
	/// name, with END in place of START for end scripts. A missing row, or one whose localized text
	/// is empty, also gives 0.
	/// </summary>
	static public uint GetShowBossEventScriptID(uint dungeonID, bool isStartScript, bool isReplay = false)
	{
		DataDungeon lastDungeon = DataDungeon.GetByID((uint)Root.Instance.UserInfo.LastDungeonID);
		if(Root.Instance.UserInfo.LastDungeonID <= 0)
		{
			return 0;
		}

		if(dungeonID < lastDungeon.GetID())
		{
			if(!isReplay)
			{
				return 0;
			}
		}
		
		string enumID = "WAVE_BATTLESCRIPT_START_" + dungeonID.ToString() + "_" + ((ENation)Root.Instance.UserInfo.SelectedNation).ToString();
		if(!isStartScript)
		{
			enumID = "WAVE_BATTLESCRIPT_END_" + dungeonID.ToString() + "_" + ((ENation)Root.Instance.UserInfo.SelectedNation).ToString();
		}
		
		DataLocalization data = DataLocalization.GetByEnumID(enumID);
		if(data != null)
		{
			string text = DatabaseHelper.OnLocalization(DataLocalization.GetEnumIDByID(data.GetID()));
			if(string.IsNullOrEmpty(text))
			{
				return 0;
			}
			return data.GetID();
		}
		return 0;
	}

	/// <summary>
	/// Maps a battle scene prefab name to an area icon sprite name; names not listed share the
	/// temple icon.
	/// </summary>
	static public string GetDungeonSpriteNameByBattlePrefab(string name)
	{
		string spriteName = "IconArea_";
		switch(name)
		{
		case "BattleArena01":
		case "BattleTown01":
			spriteName += "Vilage";
			break;
		case "BattleCastle01":
			spriteName += "castle";
			break;
		case "BattleCanyon02":
		case "BattleGulch01":
			spriteName += "canyon";
			break;
		case "BattleCoast01":
		case "BattleFog01":
		case "BattleSeaport01":
			spriteName += "port";
			break;
		case "BattleCave01":
			spriteName += "cave";
			break;
		case "BattleForest01":
		case "BattleForest02":
		case "BattleForest03":
			spriteName += "forest";
			break;
		case "BattlePlain01":
			spriteName += "plain";
			break;
		case "BattleRuins01":
		case "BattleTemple01":
			spriteName += "temple";
			break;
		default:
			spriteName += "temple";
			break;
		}
		return spriteName;
	}

	/// <summary>
	/// Every grade, listed or not, returns 3.
	/// </summary>
	static public int GetEquipItemCount(EGrade grade)
	{
		switch(grade)
		{
		case EGrade.D:
		case EGrade.C:
		case EGrade.B:
			{
				return 3;
			}
		case EGrade.A:
		case EGrade.S:
		case EGrade.SS:
			{
				return 3;
			}
		case EGrade.SSS:
		case EGrade.U:
			{
				return 3;
			}
		}
		
		return 3;
	}

	/// <summary>
	/// Grades whose ordinal is 5 or more are shown with the frame of EGrade.S; the result is
	/// "Frame" followed by the grade name.
	/// </summary>
	static public string GetGradeFrame(EGrade grade)
	{
		if((int)grade >= 5)
		{
			grade = EGrade.S;
		}
		return "Frame" + grade.ToString();
	}

	/// <summary>
	/// The enchant cap rises by 2 per equipment grade tier, from 2 for Normal to 10 for Legend;
	/// unlisted grades get 2.
	/// </summary>
	static public int GetMaxEquipItemEnchantCount(EEquipItemGrade grade)
	{
		switch(grade)
		{
		case EEquipItemGrade.Normal:
			{
				return 2;
			}
		case EEquipItemGrade.Magic:
			{
				return 4;
			}
		case EEquipItemGrade.Rare:
			{
				return 6;
			}
		case EEquipItemGrade.Hero:
			{
				return 8;
			}
		case EEquipItemGrade.Legend:
			{
				return 10;
			}
		}

		return 2;
	}
	
	/// <summary>
	/// The localization key comes from the uppercased grade name, so Rare gives EQUIP_GRADE_RARE.
	/// </summary>
	static public string GetEquipGradeToString(EEquipItemGrade grade)
	{
		
		return Localization.instance.Get("EQUIP_GRADE_" + grade.ToString().ToUpper());
	}
	
	/// <summary>
	/// The key is EQUIPMENT_SLOT followed by the number, for example EQUIPMENT_SLOT3.
	/// </summary>
	static public string GetEquipmentNameBySlotNo(int slotNo)
	{
		return Localization.instance.Get("EQUIPMENT_SLOT" + slotNo.ToString());
	}
	
	/// <summary>
	/// Returns an NGUI color-tag format string whose {0} string.Format fills with the text to
	/// color; unlisted grades give a plain "{0}".
	/// </summary>
	static public string GetEquipGradeColorToString(EEquipItemGrade grade)
	{
		switch(grade)
		{
		case EEquipItemGrade.Normal:
		{
			return "[bdbdbd]{0}[-]";
		}
		
		case global::EEquipItemGrade.Magic:
		{
			return "[1ddb16]{0}[-]";
		}
		
		case global::EEquipItemGrade.Rare:
		{
			return "[1000ff]{0}[-]";
		}
		
		case EEquipItemGrade.Hero:
		{
			return "[8041d9]{0}[-]";
		}
		
		case EEquipItemGrade.Legend:
		{
			return "[ff5e00]{0}[-]";
		}
		}
		return "{0}";
	}

	/// <summary>
	/// Damage, max HP and defence stats count as whole-number stats; critical chance, critical
	/// damage and every other stat do not.
	/// </summary>
	static public bool IsIntValueStat(EAppliableStat stat)
	{
		switch(stat)
		{
		case EAppliableStat.AS_MinDamage:
		case EAppliableStat.AS_MaxDamage:
		case EAppliableStat.AS_AverDamage:
		case EAppliableStat.AS_MaxHp:
		case EAppliableStat.AS_Defence:
		{
			return true;
		}
		
		case EAppliableStat.AS_CHitChance:
		case EAppliableStat.AS_CHitDamage:
		default:
		{
			return false;
		}
		}
	}

	/// <summary>
	/// Looks up the nation row whose enum ID is the nation's name in upper case, so Green gives
	/// GREEN, and returns the actor at index in its ACTOR_ID list.
	/// </summary>
	static public uint GetDefaultCharacterIDByNation(int nation, int index)
	{
		DataNation data = DataNation.GetByEnumID(((ENation)nation).ToString().ToUpper());
		return data.GetACTOR_ID(index).GetID();
	}

	/// <summary>
	/// Fixed enchant weight per grade; grades not listed return 0.
	/// </summary>
	static public int GetGradeEnchantWeight(EGrade grade)
	{
		switch(grade)
		{
		case EGrade.U: 
		{
			return 10050;
		}
		case EGrade.SSS: 
		{
			return 6850;
		}
		case EGrade.SS: 
		{
			return 4250;
		}
		case EGrade.S: 
		{
			return 2150;
		}
		case EGrade.A: 
		{
			return 580;
		}
		case EGrade.B: 
		{
			return 100;
		}
		case EGrade.C:
		{
			return 50;
		}
		case EGrade.D :
		{
			return 10;
		}
		}
		
		return 0;
	}

	/// <summary>
	/// Only two region names are known; any other name returns 0.
	/// </summary>
	static public uint GetRegionIDByName(string name)
	{
		switch(name)
		{
		case "Phedas": return 600000;
		case "SaintWestSouth": return 600001;
		}
		return 0;
	}

	/// <summary>
	/// Unknown IDs fall back to "Phedas", so passing the result to GetRegionIDByName does not
	/// always give back the ID that came in.
	/// </summary>
	static public string GetRegionNameByID(uint id)
	{
		switch(id)
		{
		case 600000: return "Phedas";
		case 600001: return "SaintWestSouth";
		}
		return "Phedas";
	}

	/// <summary>
	/// Gathers every distinct monster actor from drop-info rows of TYPE 9 that belong to the
	/// dungeon. Each row's RANDOM_VALUE is a ';'-separated list of monster group enum IDs; unknown
	/// groups are logged and skipped. Monsters are keyed by actor ID, and the first one seen for an
	/// ID is kept.
	/// </summary>
	static public Dictionary<uint, DataActor> GetWaveBattleMonstersByDungeonID(uint id)
	{
		Dictionary<uint, DataActor> temp = new Dictionary<uint, DataActor>();
		foreach(DataDropInfo dropInfo in DataDropInfo.GetDicDataDropInfo().Values)
		{
			if(dropInfo.GetTYPE() != 9)
			{
				continue;
			}
			
			if(dropInfo.GetDUNGEON_ID().GetID() != id)
			{
				continue;
			}
			
			string[] values = dropInfo.GetRANDOM_VALUE().Split(';');
			foreach(string token in values)
			{
				DataMonsterGroup monsterGroup = DataMonsterGroup.GetByEnumID(token);
				if(monsterGroup == null)
				{
					Debug.LogError(" Not Exist MONSTERgroup  ID : " + token);
					continue;
				}
				
				for(int i = 0; i < monsterGroup.GetMONSTER_IDCount(); ++i)
				{
					if(!temp.ContainsKey(monsterGroup.GetMONSTER_ID(i).GetID()))
					{
						temp.Add(monsterGroup.GetMONSTER_ID(i).GetID(), monsterGroup.GetMONSTER_ID(i));
					}
				}
			}
		}
		return temp;
	}

	/// <summary>
	/// Collects monsters from the dungeon's DROP_MONSTER_GROUP_ID drop info, used only when its
	/// TYPE is 0 or 1. RANDOM_RATIO and RANDOM_VALUE must hold the same number of ';'-separated
	/// entries, or an empty result is returned. With isAcquirableMonster, each monster is replaced
	/// by its DROP_CHAR_ID actor and monsters without one are skipped; otherwise the monsters
	/// themselves are returned. The ratios are only counted, never used.
	/// </summary>
	static public Dictionary<uint, DataActor> GetMonstersByDungeonID(uint id, bool isAcquirableMonster = true)
	{
		Dictionary<uint, DataActor> temp = new Dictionary<uint, DataActor>();

		DataDungeon data = DataDungeon.GetByID(id);
		DataDropInfo dropInfo = data.GetDROP_MONSTER_GROUP_ID();
		if(dropInfo.GetTYPE() == 0 || dropInfo.GetTYPE() == 1)
		{
			string[] ratios = dropInfo.GetRANDOM_RATIO().Split(';');
			string[] values = dropInfo.GetRANDOM_VALUE().Split(';');
			if(ratios.Length != values.Length)
			{
				Debug.LogError(string.Format("[ERROR] DropInfo EnumID({2} Ratio count({0}) is different from value count({1})", ratios.Length, values.Length, DataDropInfo.GetEnumIDByID(dropInfo.GetID())));
				return temp;
			}

			for(int i = 0 ; i < ratios.Length ; i++)
			{
				DataMonsterGroup monsterGroup = DataMonsterGroup.GetByEnumID(values[i]);
				if(monsterGroup == null)
				{
					Debug.LogError("[ERROR] MonsterGroup(" + values[i] + ") is null");
					// Unlike GetWaveBattleMonstersByDungeonID, a missing monster group stops the
					// scan and returns what was collected so far.
					return temp;
				}

				for(int j = 0 ; j < monsterGroup.GetMONSTER_IDCount() ; j++)
				{
					DataActor actor = isAcquirableMonster ? monsterGroup.GetMONSTER_ID(j).GetDROP_CHAR_ID() : monsterGroup.GetMONSTER_ID(j);
					if(actor != null && !temp.ContainsKey(actor.GetID()))
					{
						temp.Add(actor.GetID(), actor);
					}
				}
			}
		}
		return temp;
	}
	
	/// <summary>
	/// Union of GetMonstersByDungeonID over every dungeon in the battle area, deduplicated by actor
	/// ID.
	/// </summary>
	static public Dictionary<uint, DataActor> GetMonstersByBattleAreaID(uint id, bool isAcquirableMonster = true)
	{
		Dictionary<uint, DataActor> temp = new Dictionary<uint, DataActor>();
		foreach(DataDungeon data in DataDungeon.GetDicDataDungeon().Values)
		{
			if(data.GetBATTLEAREA_ID().GetID() != id)
			{
				continue;
			}
			
			Dictionary<uint, DataActor>  dungeonMonsters = GetMonstersByDungeonID(data.GetID(), isAcquirableMonster);
			foreach(KeyValuePair<uint, DataActor> kvp in dungeonMonsters)
			{
				if(!temp.ContainsKey(kvp.Value.GetID()))
				{
					temp.Add(kvp.Value.GetID(), kvp.Value);
				}
			}
		}
		
		return temp;
	}
	
	/// <summary>
	/// Returns the dungeons of every battle area whose LIMIT_DAYS equals the numeric value of days,
	/// found by comparing each dungeon against each matching area.
	/// </summary>
	static public Dictionary<uint, DataDungeon> GetDailyDungeons(ELimitDays days)
	{
		Dictionary<uint, DataBattleArea> battleAreasOpenToday = new Dictionary<uint, DataBattleArea>();
		foreach(var data in DataBattleArea.GetDicDataBattleArea().Values)
		{
			if(data.GetLIMIT_DAYS() == (uint)days)
			{
				battleAreasOpenToday.Add(data.GetID(), data);
			}
		}
		
		Dictionary<uint, DataDungeon> dicDungeon = new Dictionary<uint, DataDungeon>();
		foreach(var dungeon in DataDungeon.GetDicDataDungeon().Values)
		{
			foreach(var battleArea in battleAreasOpenToday.Values)
			{
				if(dungeon.GetBATTLEAREA_ID().GetID() == battleArea.GetID())
				{
					dicDungeon.Add(dungeon.GetID(), dungeon);
				}
			}
		}
		
		return dicDungeon;
	}

	/// <summary>
	/// Returns all dungeons of a battle area keyed by ID, in the enumeration order of the dungeon
	/// table; dungeons without a battle area are logged and skipped.
	/// </summary>
	static public Dictionary<uint, DataDungeon> GetDungeonByBattleAreaID(uint id)
	{
		Dictionary<uint, DataDungeon> dungeonList = new Dictionary<uint, DataDungeon>();

		foreach(var data in DataDungeon.GetDicDataDungeon().Values)
		{
			if(data.GetBATTLEAREA_ID() == null)
			{
				Debug.LogError("dungeon.GetBATTLEAREA_ID() is null : " + data.GetID());
				continue;
			}

			if(data.GetBATTLEAREA_ID() != null && data.GetBATTLEAREA_ID().GetID() == id)
			{
				dungeonList.Add(data.GetID(), data);
			}
		}
		
		return dungeonList;
	}

	/// <summary>
	/// List-filling form: a null list is replaced by a new one and an existing one is cleared, so
	/// earlier contents are always discarded.
	/// </summary>
	static public void GetDungeonByBattleAreaID(uint id, ref List<DataDungeon> list)
	{
		if(list == null)
		{
			list = new List<DataDungeon>();
		}

		list.Clear();

		foreach(var data in DataDungeon.GetDicDataDungeon().Values)
		{
			if(data.GetBATTLEAREA_ID() == null)
			{
				Debug.LogError("dungeon.GetBATTLEAREA_ID() is null : " + data.GetID());
				continue;
			}
			
			if(data.GetBATTLEAREA_ID() != null && data.GetBATTLEAREA_ID().GetID() == id)
			{
				list.Add(data);
			}
		}
	}

	/// <summary>
	/// Returns the dungeons where an item drops, best chance first; before the tutorial is finished
	/// it returns dungeons 800001 to 800003 whatever the item. Otherwise it scans drop infos of
	/// TYPE 8 or 10, whose RANDOM_VALUE entries start with an "M_" or "E_" enum ID before any ','
	/// and pair by position with RANDOM_RATIO. Each dungeon keeps the ratio of its first matching
	/// entry, and dungeons with IDs of 850001 or more are left out.
	/// </summary>
	static public List<DataDungeon> GetDungeonByDropItemID(uint itemID)
	{
		if(Root.Instance.UserInfo != null)
		{
			if(!Root.Instance.UserInfo.isCompleteTutorial)
			{
				List<DataDungeon> result = new List<DataDungeon>();
				for(uint dungeonID = 800001; dungeonID < 800004; dungeonID++)
				{
					result.Add(DataDungeon.GetByID(dungeonID));
				}
				return result;
			}
		}

		Dictionary<uint, int> dungeonDic = new Dictionary<uint, int>();
		
		Dictionary<uint, DataDropInfo> dropInfoDic = DataDropInfo.GetDicDataDropInfo();
		foreach(var dropInfo in dropInfoDic)
		{
			if(dropInfo.Value.GetTYPE() != 8 && dropInfo.Value.GetTYPE() != 10)
			{
				continue;
			}
			
			string[] values = dropInfo.Value.GetRANDOM_VALUE().Split(';');
			string[] ratios = dropInfo.Value.GetRANDOM_RATIO().Split(';');
			for(int i = 0; i < values.Length; ++i)
			{
				int ratio = 0;
				// An entry with no ratio at its position, or whose ratio is not an integer, is
				// skipped.
				if(ratios.Length <= i || !int.TryParse(ratios[i], out ratio))
				{
					continue;
				}
				
				if(values[i].StartsWith("M_"))
				{
					string[] items = values[i].Split(',');
					
					DataMaterial material = DataMaterial.GetByEnumID(items[0]);
					if(material == null)
					{
						continue;
					}
					
					if(material.GetID() != itemID)
					{
						continue;
					}
					
					DataDungeon dungeon = dropInfo.Value.GetDUNGEON_ID();
					if(dungeon == null)
					{
						continue;
					}
					
					if(dungeonDic.ContainsKey(dungeon.GetID()) == true)
					{
						continue;
					}

					if(dungeon.GetID() >= 850001)
					{
						continue;
					}

					dungeonDic.Add(dungeon.GetID(), ratio);
				}
				if(values[i].StartsWith("E_"))
				{
					string[] items = values[i].Split(',');
					
					DataEquipment equipment = DataEquipment.GetByEnumID(items[0]);
					if(equipment == null)
					{
						continue;
					}
					
					if(equipment.GetID() != itemID)
					{
						continue;
					}
					
					DataDungeon dungeon = dropInfo.Value.GetDUNGEON_ID();
					if(dungeon == null)
					{
						continue;
					}
					
					if(dungeonDic.ContainsKey(dungeon.GetID()) == true)
					{
						continue;
					}

					if(dungeon.GetID() >= 850001)
					{
						continue;
					}
					
					dungeonDic.Add(dungeon.GetID(), ratio);
				}
			}
		}
		
		// Sorted by ratio descending, then by dungeon ID ascending: ratios {800010: 30, 800002:
		// 50, 800005: 30} come out as 800002, 800005, 800010.
		List<KeyValuePair<uint, int>> list = dungeonDic.ToList();
		list.Sort((KeyValuePair<uint, int> l, KeyValuePair<uint, int> r) =>
	       {
				if(r.Value != l.Value)
				{
					return r.Value - l.Value;			
				}
				else
				{
					return (int)l.Key - (int)r.Key;			
				}
		});
		List<DataDungeon> returnedValue = new List<DataDungeon>();
		for(int i = 0; i < list.Count; ++i)
		{
			returnedValue.Add(DataDungeon.GetByID(list[i].Key));
		}
		return returnedValue;
	}

	/// <summary>
	/// Returns the area's last dungeon in the table's enumeration order; Enumerable.Last throws
	/// InvalidOperationException when the area has no dungeons.
	/// </summary>
	static public DataDungeon GetLastDungeonByBattleAreaID(uint id)
	{
		Dictionary<uint, DataDungeon> dicDungeon = GetDungeonByBattleAreaID(id);
		return dicDungeon.Values.Last();
	}

	/// <summary>
	/// Dungeons of every battle area whose REGION_ID matches, deduplicated by dungeon ID.
	/// </summary>
	static public Dictionary<uint, DataDungeon> GetDungeonByRegionID(uint id)
	{
		Dictionary<uint, DataDungeon> dungeonList = new Dictionary<uint, DataDungeon>();
		DataRegion region = DataRegion.GetByEnumID(id.ToString());
		foreach(var data in DataBattleArea.GetDicDataBattleArea().Values)
		{
			if(data.GetREGION_ID().GetID() == id)
			{
				var dictionaryTemp = GetDungeonByBattleAreaID(data.GetID());
				foreach(var dungeonTemp in dictionaryTemp.Values)
				{
					if(!dungeonList.ContainsKey(dungeonTemp.GetID()))
					{
						dungeonList.Add(dungeonTemp.GetID(), dungeonTemp);
					}
				}
			}
		}
		return dungeonList;
	}

	/// <summary>
	/// Battle areas whose REGION_ID matches the given region ID.
	/// </summary>
	static public Dictionary<uint, DataBattleArea> GetBattleAreaByRegionID(uint id)
	{
		Dictionary<uint, DataBattleArea> battleAreaList = new Dictionary<uint, DataBattleArea>();

		foreach(var data in DataBattleArea.GetDicDataBattleArea().Values)
		{
			if(data.GetREGION_ID().GetID() == id)
			{
				battleAreaList.Add(data.GetID(), data);
			}
		}
		return battleAreaList;
	}

	/// <summary>
	/// A region is explorable once the user's LastDungeonID reaches the lowest dungeon ID in the
	/// region's lowest-ID battle area. It is false when the region has no battle areas, that area
	/// has no dungeons, or there is no user info.
	/// </summary>
	static public bool isExplorableRegion(uint id)
	{
		var list = GetBattleAreaByRegionID(id).ToList();
		list.Sort((l, r) => (int)l.Value.GetID() - (int)r.Value.GetID());
		if(list.Count > 0)
		{
			var dungeonList = GetDungeonByBattleAreaID(list[0].Value.GetID()).ToList();
			dungeonList.Sort((l, r) => (int)l.Value.GetID() - (int)r.Value.GetID());
			if(dungeonList.Count > 0)
			{
				if(Root.Instance.UserInfo != null)
				{
					if(Root.Instance.UserInfo.LastDungeonID >= dungeonList[0].Value.GetID())
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Cleared only when LastDungeonID is strictly greater than the highest dungeon ID in the area:
	/// for dungeons 800001 to 800010, a LastDungeonID of 800010 is not cleared and 800011 is.
	/// </summary>
	static public bool isClearedBattleArea(uint id)
	{
		var dungeonList = GetDungeonByBattleAreaID(id).ToList();
		dungeonList.Sort((l, r) => (int)l.Value.GetID() - (int)r.Value.GetID());
		if(dungeonList.Count > 0)
		{
			uint index = dungeonList[dungeonList.Count - 1].Value.GetID();
			if(Root.Instance.UserInfo.LastDungeonID > index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Battle area of the dungeon whose ID is the user's LastDungeonID.
	/// </summary>
	public static uint GetOpenedBattleAreaID()
	{
		DataDungeon dungeon = DataDungeon.GetByID((uint)Root.Instance.UserInfo.LastDungeonID);
		return dungeon.GetBATTLEAREA_ID().GetID();
	}

	/// <summary>
	/// Zero-based district number taken from the third '_'-separated part of the battle area's enum
	/// ID, so a part of "3" returns 2. A missing enum ID, fewer than three parts or a non-numeric
	/// part return -1.
	/// </summary>
	static public int GetDistrict(uint battleAreaID)
	{
		string districtName = DataBattleArea.GetEnumIDByID(battleAreaID);
		if(!string.IsNullOrEmpty(districtName))
		{
			string[] district = districtName.Split('_');
			int areaIndex = 0;
			if(district.Length > 2 && int.TryParse(district[2], out areaIndex) == true)
			{
				return areaIndex - 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// Open only when the area has dungeons and every one has an OPEN_TRIGGER_DUNGEON_ID below the
	/// user's LastDungeonID; a single missing trigger closes the whole area.
	/// </summary>
	static public bool isOpenedBattleAreaByTrigger(uint id)
	{
		Dictionary<uint, DataDungeon> dicDungeon = GetDungeonByBattleAreaID(id);
		if(dicDungeon.Count <= 0)
		{
			return false;
		}

		foreach(var manyDungeon in dicDungeon)
		{
			DataDungeon dungeon = manyDungeon.Value.GetOPEN_TRIGGER_DUNGEON_ID();
			if(dungeon == null)
			{
				return false;
			}

			if(dungeon.GetID() >= (uint)Root.Instance.UserInfo.LastDungeonID)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Has the (int, string) signature of a message box callback but ignores both arguments; it
	/// broadcasts SetDelayCollision false, and the broadcast does not fail when nothing listens.
	/// </summary>
	static public void DisableClickDelay(int buttonIndex, string data)
	{
		Messenger<bool>.Broadcast("SetDelayCollision", false, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Direction on the XZ plane with y left at 0, where North is +z and East is +x. Diagonals are
	/// not normalized, so their length is about 1.414, and an unlisted value gives the zero vector.
	/// </summary>
	static public Vector3 GetVecByDirection8(EDirection8 dir)
	{
		Vector3 vec = Vector3.zero;
		
		switch(dir)
		{
		case EDirection8.North:
		{
			vec.x = 0;
			vec.z = 1;	
		}break;

		case EDirection8.NorthWest:
		{
			vec.x = -1;
			vec.z = 1;
		}break;
		
		case EDirection8.West:
		{
			vec.x = -1;
			vec.z = 0;
		}break;
		
		case EDirection8.WestSouth:
		{
			vec.x = -1;
			vec.z = -1;
		}break;
		
		case EDirection8.South:
		{
			vec.x = 0;
			vec.z = -1;
		}break;
		
		case EDirection8.SouthEast:
		{
			vec.x = 1;
			vec.z = -1;
		}break;
		
		case EDirection8.East:
		{
			vec.x = 1;
			vec.z = 0;
		}break;
		
		case EDirection8.EastNorth:
		{
			vec.x = 1;
			vec.z = 1;
		}break;
		}
		
		return vec;
	}

	/// <summary>
	/// Fixed buff skill per nation; nations not listed return 0.
	/// </summary>
	static public uint GetBuffSkillID(ENation nation)
	{
		switch(nation)
		{
		case ENation.Green : return 300001;
		case ENation.SaintWest : return 300002;
		case ENation.Marinos : return 300003;
		case ENation.Estoris : return 300004;
		case ENation.Wasted : return 300005;
		}
		
		return 0;
	}

	/// <summary>
	/// True when any enum ID resolves to an actor with the given ID; enum IDs with no actor row are
	/// skipped.
	/// </summary>
	static public bool IsExistActorInEnumStringArray(string[] enumIDs, uint id)
	{
		foreach(var enumID in enumIDs)
		{
			DataActor tokenData = DataActor.GetByEnumID(enumID);
			if(tokenData == null)
			{
				continue;
			}

			if(tokenData.GetID() == id)
			{
				return true;			
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns the skill of the first party skill group, in table order, that the battle actors
	/// satisfy. For each group it counts actors in the list whose ID appears in the group's
	/// ';'-separated ACTOR_ID_GROUP, and returns as soon as the count reaches APPLY_COUNT. Example:
	/// group A;B;C with count 2 and actors A, X, C returns at C. Actors repeated in the list are
	/// counted each time, and 0 means no group applies.
	/// </summary>
	static public uint GetAppliedPartySkillIDByBattleActorList(List<BattleActor> list)
	{
		Dictionary<uint, DataPartySkillGroup> dictionary = DataPartySkillGroup.GetDicDataPartySkillGroup();
		foreach(var data in dictionary.Values)
		{
			int count = data.GetAPPLY_COUNT();
			int current = 0;

			foreach(var actor in list)
			{
				if(IsExistActorInEnumStringArray(data.GetACTOR_ID_GROUP().Split(';'), actor.actorData.GetID()))
				{
					++current;
					if(current >= count)
					{
						return data.GetSKILL_ID().GetID();
					}
				}
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Adds to list the skill ID of every party skill group for which the user owns at least
	/// APPLY_COUNT of its actors. Entries are appended without clearing, so the caller decides
	/// whether the list starts empty, and it must not be null.
	/// </summary>
	static public void GetAppliedRelationShipDByBattleActorList(ref List<uint> list)
	{
		Dictionary<uint, DataPartySkillGroup> dictionary = DataPartySkillGroup.GetDicDataPartySkillGroup();
		foreach(var data in dictionary.Values)
		{
			int count = data.GetAPPLY_COUNT();
			int current = 0;

			int eCount = 0;
			foreach(var expecter in data.GetACTOR_ID_GROUP().Split(';'))
			{
				// Only the first four enum IDs of a group are checked, so in a group of five the
				// fifth actor never counts.
				if(eCount >= 4)
					break;

				if(Root.Instance.UserInfo.IsExistCharacter(DataActor.GetByEnumID(expecter), false))
				{
					++current;
					if(current >= count)
					{
						list.Add(data.GetSKILL_ID().GetID());
						break;
					}
				}
				++eCount;
				
			}
		}
	}

	/// <summary>
	/// Shows the skill banner: resets the state, activates its SkillOn child, and inside that
	/// activates the child named by the skill's UI_EFFECT plus "UI". The icon sprite and name label
	/// are filled only when that effect child exists; otherwise the effect name is logged.
	/// </summary>
	static public void OnPlaySkillUIEffect(UIManager manager, XSUIState skillState, uint id)
	{
		DataSkill data = DataSkill.GetByID(id);
		if(data == null)
		{
			Debug.LogError("OnPlaySkillUIEffect : skillData == null " + id);
			return;
		}
		skillState.Reset();
		
		GameObject go = skillState.SetActive("SkillOn");
		XSUIState state = go.GetComponentInChildren<XSUIState>();
		GameObject skillEffect = state.SetActive(data.GetUI_EFFECT() + "UI");
		if(skillEffect != null)
		{
			UISlicedSprite sprite = manager.GetControlGameObject("imgSkillIcon", go).GetComponent<UISlicedSprite>();
			sprite.spriteName = data.GetICON();
			UILabel label = manager.GetControlGameObject("labelSkillName", go).GetComponent<UILabel>();
			label.text = data.GetNAME();
		}
		else
		{
			Debug.LogError("OnPlaySkillUIEffect : skillEffect == null " + data.GetUI_EFFECT());
		}
	}

	static public UINationSkill SpawnNationEffect(ENation nation, Transform t)
	{
		return null;
	}

	/// <summary>
	/// Spawns a UI effect prefab from Prefab/Effect/UI through the GUI pool. position is set first
	/// and localPosition (0, 0, -50) after it, so the local offset decides the final placement. The
	/// parent argument becomes the target of the effect's UIButtonActivateMessage, not its
	/// transform parent. Returns null when the prefab does not load.
	/// </summary>
	static public Transform SpawnFeverEffect(string name, GameObject parent)
	{
		GameObject go = ResourceHelper.Load("Prefab/Effect/UI/" + name) as GameObject;
		if(go != null)
		{
			Transform trans = PoolManager.Pools["GUI"].Spawn(go.transform);
			trans.position = Vector3.zero;
			trans.localPosition = new Vector3(0, 0, -50);
			trans.rotation = Quaternion.identity;
			trans.localScale = Vector3.one;

			UIButtonActivateMessage fever = trans.GetComponent<UIButtonActivateMessage>();
			if(fever != null)
			{
				fever.target = parent;
			}

			return trans;
		}
		
		return null;
	}
	
	/// <summary>
	/// Same pooled spawn as SpawnFeverEffect, but position is assigned last, so spawnPosition in
	/// world space replaces the (0, 0, -110) local position set just before it.
	/// </summary>
	static public Transform SpawnUIEffect(string name, Vector3 spawnPosition)
	{
		GameObject go = ResourceHelper.Load("Prefab/Effect/UI/" + name) as GameObject;
		if(go != null)
		{
			Transform trans = PoolManager.Pools["GUI"].Spawn(go.transform);
			trans.rotation = Quaternion.identity;
			trans.localScale = Vector3.one;
			trans.localPosition = new Vector3(0, 0, -110);
			trans.position = spawnPosition;
			return trans;
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the transform to the GUI pool, where SpawnFeverEffect and SpawnUIEffect take their
	/// instances from.
	/// </summary>
	static public void DespawnUIEffect(Transform transform)
	{
		PoolManager.Pools["GUI"].Despawn(transform);
	}

	/// <summary>
	/// Fills the labelName and labelDesc labels under go with the skill's name and its raw DESC
	/// text, without the placeholder expansion GetSkillDesc does. A missing skill leaves the labels
	/// unchanged.
	/// </summary>
	static public void SetBuffDesc(GameObject go, uint skillID)
	{
		DataSkill skillData = DataSkill.GetByID(skillID);
		if(skillData == null)
		{
			return;
		}

		GameObjectHelper.Search(go.transform, "labelName").GetComponent<UILabel>().text = skillData.GetNAME();
		GameObjectHelper.Search(go.transform, "labelDesc").GetComponent<UILabel>().text = skillData.GetDESC();
	}

	/// <summary>
	/// True when every character is an ASCII letter or digit or lies in one of the Unicode Hangul
	/// blocks: Jamo, Jamo Extended-A and -B, Compatibility Jamo and Syllables. "Hero1" passes,
	/// while "Hero_1" fails on the underscore. An empty string returns true, so length checks are
	/// left to CheckNickName.
	/// </summary>
	static public bool isAlphaNumericHangul(string inString)
	{
		char[] checkAll = inString.ToCharArray();
		int n = inString.Length;
		for(int i = 0; i < n; ++i)
		{
			char checkOne = checkAll[i];
			if(checkOne < 128)
			{
				if ((checkOne < 'A' || checkOne > 'Z') &&
				    ( checkOne <'a' || checkOne > 'z') &&
				    ( checkOne < '0' || checkOne > '9'))
				{
					return false;
				}   
			}   
			else if (((checkOne < 0x1100) || (checkOne > 0x11FF)) &&
			         ((checkOne < 0xA960) || (checkOne > 0xA97F)) &&
			         ((checkOne < 0xD7B0) || (checkOne > 0xD7FF)) &&
			         ((checkOne < 0x3130) || (checkOne > 0x318F)) &&
			         ((checkOne < 0xAC00) || (checkOne > 0xD7AF)) )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True only when every character is an ASCII letter or digit; an empty string returns true.
	/// </summary>
	static public bool isAlphaNumeric(string inString)
	{
		char[] checkAll = inString.ToCharArray();
		int n = inString.Length;
		for(int i = 0; i < n; ++i)
		{
			char checkOne = checkAll[i];
			if(checkOne >= 128)
			{
				return false;
			}  

			if ((checkOne < 'A' || checkOne > 'Z') &&
			    ( checkOne <'a' || checkOne > 'z') &&
			    ( checkOne < '0' || checkOne > '9'))
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// True when any character is an ASCII space or punctuation mark in the ranges space to '.',
	/// ':' to '@', '[' to '`' and '{' to '~'. Other characters, including non-ASCII text, do not
	/// count.
	/// </summary>
	static public bool isSpecialCharacte(string inString)
	{
		char[] checkAll = inString.ToCharArray();
		int n = inString.Length;
		for(int i = 0; i < n; ++i)
		{
			char checkOne = checkAll[i];
			if( (checkOne >= 32 && checkOne <= 46) ||
			   (checkOne >= 91 && checkOne <= 96) ||
			   (checkOne >= 58 && checkOne <= 64) ||
			   (checkOne >= 123 && checkOne <= 126) )
			{
				return true;
			}  
		}
		return false;
	}

	/// <summary>
	/// Checks a nickname in order: the character set for the build language, then length, then the
	/// server word filter, showing a message box and returning false at the first failure. ko
	/// builds allow letters, digits and Hangul up to 8 characters; en builds allow ASCII letters
	/// and digits up to 12. zh_TW builds reject ASCII punctuation and allow up to 8, and other
	/// languages skip the character check and allow 12. The minimum is 2 in every case, and length
	/// is counted in UTF-16 code units.
	/// </summary>
	static public bool CheckNickName(string nickName)
	{
		int limitMinLength = 2;
		int limitMaxLength = 8;

		if(Root.Instance.buildSettings.languageType == BuildSettings.LanguageType.ko)
		{
			limitMaxLength = 8;
			if(isAlphaNumericHangul(nickName) == false)
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_NICKNAME_FILTER_SWEARWORD", "CONFIRM");
				return false;
			}
		}
		else if(Root.Instance.buildSettings.languageType == BuildSettings.LanguageType.en)
		{
			limitMaxLength = 12;
			if(isAlphaNumeric(nickName) == false)
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_NICKNAME_FILTER_SWEARWORD", "CONFIRM");
				return false;
			}
		}
		else if(Root.Instance.buildSettings.languageType == BuildSettings.LanguageType.zh_TW)
		{
			limitMaxLength = 8;
			if(isSpecialCharacte(nickName) == true)
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_NICKNAME_FILTER_SWEARWORD", "CONFIRM");
				return false;
			}
		}
		else
		{
			limitMaxLength = 12;
		}

		if(nickName.Length < limitMinLength || nickName.Length > limitMaxLength)
		{
			MessageBoxHelper.ShowMessageBox_OneButton(
				Localization.Localize("ALERT"), 
				string.Format(Localization.Localize("MSG_NICKNAME_LENGTH"), limitMinLength, limitMaxLength),
				Localization.Localize("CONFIRM"));
			return false;
		}

		// Runs last, so the server filter only sees names that already passed the local checks.
		if(Root.Instance.FilterNick(nickName) == true)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_NICKNAME_FILTER_NOT_PERMISSION", "CONFIRM");
			return false;
		}

		return true;
	}

	/// <summary>
	/// Decides whether special shop 2500000 has refreshed since updateTime, which is given as
	/// yyyyMMddHHmm. DAILY_REFRESH_TIME is a ',' list of ascending hours, and idx counts the hours
	/// already reached today. The previous refresh is the hour before idx today, or the last hour
	/// yesterday when idx is 0. Example: hours 06,12,18 at 14:30 give idx 2 and a previous refresh
	/// at 12:00 today, so a last update at 11:50 returns true and one at 12:05 returns false.
	/// </summary>
	static public bool IsAvailableSpecialShopTest(DateTime currentTime, string updateTime)
	{
		DataSpecialShop specialShopData = DataSpecialShop.GetByID(2500000);
		
		DateTime lastUpdateTime = DateTime.ParseExact(updateTime, "yyyyMMddHHmm", null);
		
		// Hours are spliced into the ParseExact text, so each must have two digits; "6" instead of
		// "06" makes ParseExact throw FormatException.
		string[] dailyUpdateTimes = specialShopData.GetDAILY_REFRESH_TIME().Split(',');
		int idx = 0;
		foreach(string str in dailyUpdateTimes)
		{
			if(currentTime.Hour < int.Parse(str))
			{
				break;
			}
			idx++;
		}

		DateTime prevUpdateTime = new DateTime();
		if(idx == 0)
		{
			// Hour 24 cannot be parsed by the HH pattern, so it is taken as 23:59 of the same day.
			if(dailyUpdateTimes[dailyUpdateTimes.Length-1] == "24")
			{
				prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + "2359", "yyyyMMddHHmm", null);
			}
			else
			{
				prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + dailyUpdateTimes[dailyUpdateTimes.Length-1].ToString() + "00", "yyyyMMddHHmm", null);
			}
			prevUpdateTime = prevUpdateTime.AddDays(-1);
		}
		else
		{
			if(dailyUpdateTimes[idx-1] == "24")
			{
				prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + "2359", "yyyyMMddHHmm", null);
			}
			else
			{
				prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + dailyUpdateTimes[idx-1].ToString() + "00", "yyyyMMddHHmm", null);
			}
		}

		// Logs all three times on every call.
		Debug.LogError("currentTime : " + currentTime.ToString("yyyyMMddHHmm") + ", updateTime : " + updateTime + ", prev Refresh Time : " + prevUpdateTime.ToString("yyyyMMddHHmm"));

		if((prevUpdateTime-lastUpdateTime).TotalMinutes > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Builds the text saying when a special shop next refreshes, or returns null without a shop
	/// record or shop data. Guerrilla shops show the hour one hour after their last update,
	/// prefixed TODAY or TOMORROW by comparing the day of month. Other shops take the next refresh
	/// hour from DAILY_REFRESH_TIME and show whole hours, or minutes when less than an hour is
	/// left. Example: hours 06,12,18 at 19:20 wrap to 06; today's 06:00 is past, so tomorrow's
	/// 06:00 is 10h40m away and shows 10 hours.
	/// </summary>
	static public string GetNextUpdateTimeString(ESpecialShopType shopType)
	{
		Hashtable ht = Root.Instance.UserInfo.GetSpecialShop(shopType);
		if(ht == null)
		{
			return null;
		}

		DateTime currentTime = TimeHelper.GetServerCurrentTime();

		string remainingTime = string.Empty;
		string updateTimeString = (string)ht["lastUpdateTime"];

		DateTime updateTime = DateTime.ParseExact(updateTimeString, "yyyyMMddHHmm", null);
		if(shopType == ESpecialShopType.Guerrilla)
		{
			updateTime = updateTime.AddHours(1);
			if(updateTime.Day == currentTime.Day)
			{
				remainingTime += Localization.instance.Get("TODAY");
			}
			else
			{
				remainingTime += Localization.instance.Get("TOMORROW");
			}

			// The AM/PM designator from the "tt" format is itself used as a localization key,
			// followed by the 0-23 hour value.
			remainingTime += " " + Localization.instance.Get(updateTime.ToString("tt")) + updateTime.Hour.ToString();

			return remainingTime;
		}

		DataSpecialShop specialShopData = DataSpecialShop.GetByID((uint)(long)ht["shopID"]);
		if(specialShopData == null)
		{
			return null;
		}
		
		string[] dailyUpdateTimes = specialShopData.GetDAILY_REFRESH_TIME().Split(',');
		int idx = 0;
		// A single refresh hour is never scanned, so idx stays 0 and that hour is used.
		if(dailyUpdateTimes.Length > 1)
		{
			foreach(string str in dailyUpdateTimes)
			{
				if(currentTime.Hour < int.Parse(str))
				{
					break;
				}
				idx++;
			}
		}

		// Past the last refresh hour the first hour is used, and the check below moves it to the
		// next day.
		if(idx >= dailyUpdateTimes.Length)
		{
			idx = 0;
		}

		bool isNextDay = false;
		// "24" is not a valid HH value, so it becomes "00"; today's midnight is then in the past
		// and is moved a day ahead.
		if(dailyUpdateTimes[idx] == "24")
		{
			dailyUpdateTimes[idx] = "00";
			isNextDay = true;
		}

		DateTime refreshTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + dailyUpdateTimes[idx] + "00", "yyyyMMddHHmm", null);
		
		
		TimeSpan refreshTimespan = refreshTime.Subtract(currentTime);
		// Always TimeSpan.Zero, since it subtracts a time from itself.
		TimeSpan zeroTimespan = currentTime.Subtract(currentTime);

		if(refreshTimespan.CompareTo(zeroTimespan) <= 0)
		{
			refreshTime = refreshTime.AddDays(1);
			refreshTimespan = refreshTime.Subtract(currentTime);
		}
		
		if(refreshTimespan.CompareTo(zeroTimespan) > 0)
		{
			if(refreshTimespan.Hours > 0)
			{
				remainingTime = string.Format(Localization.instance.Get("UI_LABEL_SPECIALSHOP_UPDATEDESC_HOUR"), refreshTimespan.Hours.ToString());
			}
			else
			{
				// Minutes are shown one higher so a partial minute counts up: 25m30s left shows 26
				// minutes.
				remainingTime = string.Format(Localization.instance.Get("UI_LABEL_SPECIALSHOP_UPDATEDESC_MIN"), (refreshTimespan.Minutes + 1).ToString());
			}
		}
		else
		{
			Debug.LogError(refreshTime.ToString() + ", currentTime " + currentTime.ToString());
			remainingTime = Localization.instance.Get("UI_LABEL_SPECIALSHOP_UPDATE");
		}

		return remainingTime;
	}

	/// <summary>
	/// Decides whether a special shop is shown. It needs user info, a shop record and shop data, a
	/// user level of at least LIMIT_USER_LEVEL, and a LastDungeonID at least the shop's
	/// LAST_DUNGEON_ID. Guerrilla shops stay visible for guerrillaShopShowTime minutes after their
	/// last update. Other shops are hidden when a daily refresh has passed since their stock was
	/// last updated, with the previous refresh found the same way as in IsAvailableSpecialShopTest.
	/// </summary>
	static public bool IsAvailableSpecialShop(ESpecialShopType shopType)
	{
		if(Root.Instance == null || Root.Instance.UserInfo == null)
		{
			return false;
		}

		Hashtable ht = Root.Instance.UserInfo.GetSpecialShop(shopType);
		if(ht == null)
		{
			return false;
		}

		DataSpecialShop specialShopData = DataSpecialShop.GetByID((uint)(long)ht["shopID"]);
		if(specialShopData == null)
		{
			return false;
		}

		// 요구하는 유저레벨
		if(specialShopData.GetLIMIT_USER_LEVEL() > Root.Instance.UserInfo.Level)
		{
			return false;
		}

		// 요구하는 라스트던전
		if(specialShopData.GetLAST_DUNGEON_ID() == null || (long)(ulong)specialShopData.GetLAST_DUNGEON_ID().GetID() > Root.Instance.UserInfo.LastDungeonID)
		{
			return false;
		}

		// 최종 상품리스트 데이터 얻어오기(서버에서 Refresh를 때리는 제한이 있다면..)
		string updateTimeString = (string)ht["lastUpdateTime"];
		DateTime updateTime = DateTime.ParseExact(updateTimeString, "yyyyMMddHHmm", null);
		DateTime currentTime = TimeHelper.GetServerCurrentTime();

		if(shopType == ESpecialShopType.Guerrilla)
		{
			int whileShowTime = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("times", "guerrillaShopShowTime");
			if((currentTime - updateTime).TotalMinutes >= whileShowTime)
			{
				 return false;
			}
		}
		else
		{
			// The check below works at hour precision. With hours 06,12,18 at 13:00 and a last
			// update at 11:58, the previous refresh hour 12 is later than update hour 11, so the
			// shop is hidden; an update at 12:00 or later keeps it shown.
			string[] dailyUpdateTimes = specialShopData.GetDAILY_REFRESH_TIME().Split(',');
			int idx = 0;
			foreach(string str in dailyUpdateTimes)
			{
				if(currentTime.Hour < int.Parse(str))
				{
					break;
				}
				idx++;
			}
			
			DateTime prevUpdateTime = new DateTime();
			if(idx == 0)
			{
				if(dailyUpdateTimes[dailyUpdateTimes.Length-1] == "24")
				{
					prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + "2359", "yyyyMMddHHmm", null);
				}
				else
				{
					prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + dailyUpdateTimes[dailyUpdateTimes.Length-1].ToString() + "00", "yyyyMMddHHmm", null);
				}
				prevUpdateTime = prevUpdateTime.AddDays(-1);
			}
			else
			{
				if(dailyUpdateTimes[idx-1] == "24")
				{
					prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + "2359", "yyyyMMddHHmm", null);
				}
				else
				{
					prevUpdateTime = DateTime.ParseExact(currentTime.ToString("yyyyMMdd") + dailyUpdateTimes[idx-1].ToString() + "00", "yyyyMMddHHmm", null);
				}
			}

			// 마지막 refeshTime과 동일(같은 시간대)하다면 보여주지 않는다.(refresh 시점 동기화)
			if(int.Parse(prevUpdateTime.ToString("yyyyMMddHH")) > int.Parse(updateTime.ToString("yyyyMMddHH")))
			{
				return false;
			}
		}


		return true;
	}

	/// <summary>
	/// Normal dungeons are IDs 800001 to 809999, plus 850001 to 850004 while the tutorial is
	/// unfinished; without user info only the first range counts.
	/// </summary>
	static public bool IsNormalDungeon(uint id)
	{
		if(Root.Instance.UserInfo != null)
		{
			if(!Root.Instance.UserInfo.isCompleteTutorial && 850001 <= id && id <= 850004)
			{
				return true;
			}
		}

		if(800001 <= id && id <= 809999)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// All shop rows of the type, in table order.
	/// </summary>
	static public List<DataSpecialShop> GetSpecialShopListByType(ESpecialShopType shopType)
	{
		List<DataSpecialShop> list = new List<DataSpecialShop>();

		Dictionary<uint, DataSpecialShop> dictionary = DataSpecialShop.GetDicDataSpecialShop();
		foreach(DataSpecialShop data in dictionary.Values)
		{
			if(data.GetTYPE() != (uint)shopType)
			{
				continue;
			}

			list.Add(data);
		}

		return list;
	}

	/// <summary>
	/// Event shops come from HotTime.CurrentEventShopID. For other types it returns the last row in
	/// table order that matches the type and whose level and last-dungeon requirements the given
	/// values meet, or null when none does.
	/// </summary>
	static public DataSpecialShop GetAvailableSpecialShop(ESpecialShopType shopType, int userLevel, int lastDungeonID)
	{
		if(shopType == ESpecialShopType.Event)
		{
			return DataSpecialShop.GetByID(HotTime.CurrentEventShopID);
		}

		List<DataSpecialShop> list = new List<DataSpecialShop>();
		
		Dictionary<uint, DataSpecialShop> dictionary = DataSpecialShop.GetDicDataSpecialShop();
		foreach(DataSpecialShop data in dictionary.Values)
		{
			if(data.GetTYPE() != (uint)shopType)
			{
				continue;
			}

			// 요구하는 유저레벨
			if(data.GetLIMIT_USER_LEVEL() > userLevel)
			{
				continue;
			}
			
			// 요구하는 라스트던전
			if(data.GetLAST_DUNGEON_ID() == null || (long)(ulong)data.GetLAST_DUNGEON_ID().GetID() > lastDungeonID)
			{
				continue;
			}
			
			list.Add(data);
		}

		if(list.Count() > 0)
		{
			return list[list.Count()-1];
		}

		return null;
	}

	/// <summary>
	/// Only "SpeedUp" has a VIP requirement, read from etc/canUseBattleSpeedByVIPLevel. Any other
	/// name, or a required level of 0 or less, allows the content.
	/// </summary>
	static public bool CanUseContentByVIPLevel(string name)
	{
		int level = 0;
		switch(name)
		{
		case "SpeedUp":
		{
			level = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "canUseBattleSpeedByVIPLevel");
		}break;
		}

		if(level > 0)
		{
			if(Root.Instance.UserInfo.VipLevel < level)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Opens the Shop window and shows the benefit page for vipLevel.
	/// </summary>
	static public void ShowVipBenefit(int vipLevel)
	{
		UIShop shop = UIWindowManager.Instance.OnShowUIWindow("Shop", true).gameObject.GetComponent<UIShop>();
		shop.ShowVipBenefit(true, vipLevel);
	}

	/// <summary>
	/// True when the actor ID appears in the ACTOR_ID_GROUP of any party skill group.
	/// </summary>
	static public bool isInPartySkillGroup(uint id)
	{
		Dictionary<uint, DataPartySkillGroup> dictionary = DataPartySkillGroup.GetDicDataPartySkillGroup();
		foreach(var data in dictionary)
		{
			foreach(var enumID in data.Value.GetACTOR_ID_GROUP().Split(';'))
			{
				if(DataActor.GetIDByEnumID(enumID) == id)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Coroutine that plays a character voice on owner after an optional delay, under a path that
	/// starts at Sound/ plus the folder for the current language. Damaged and Die pick variant 1, 2
	/// or 3 at random, since Random.Range excludes its int maximum; other types use 1. Custom plays
	/// value directly under the language folder. Other types use a character folder taken from the
	/// prefab name: for "Human_Rera02" the second part loses its last two characters, giving
	/// Character/Rera/Rera_Damaged2.wav.
	/// </summary>
	static public IEnumerator PlayCharacterSound(GameObject owner, ECharacterSoundType type, DataActor data, string value = "", float delay = 0f)
	{
		if(delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}

		string pathName = "Sound/" + ResourceHelper.Language2SoundDirectoryName(Localization.instance.currentLanguage);
		int index = 1;
		string fileName = string.Empty;
		if(type == ECharacterSoundType.Damaged || type == ECharacterSoundType.Die)
		{
			index = UnityEngine.Random.Range(1, 4);
		}
		fileName = type.ToString() + index.ToString() + ".wav";
		
		if(type == ECharacterSoundType.Custom)
		{
			fileName = value;
		}
		else
		{
			string[] characterName = data.GetPREFAB_NAME().Split('_');
			// The prefab name needs at least one '_' and a second part of two or more characters,
			// or indexing and Remove throw.
			string folderName = characterName[1].Remove(characterName[1].Length-2, 2);
			pathName = pathName + "/Character/" + folderName;
			fileName = folderName + "_" + fileName;
		}
		
		AudioClip clip = ResourceHelper.Load(pathName + "/" + fileName, typeof(AudioClip)) as AudioClip;
		if(clip != null)
		{	
			// Reuses the owner's AudioSource, adding one when there is none.
			AudioSource source = owner.GetComponent<AudioSource>();
			if(source == null)
			{
				source = owner.AddComponent<AudioSource>();
			}

			source.audio.Pause();

			// Waits one frame at a time until the clip data can play.
			while(clip.isReadyToPlay == false)
			{
				yield return null;
			}

			source.playOnAwake = false;
			source.audio.time = 0;
			source.panLevel = 0;
			source.audio.clip = clip;
			source.audio.Stop();
			source.audio.Play();
			// Volume comes from the effects setting and is applied after Play starts.
			source.volume = SettingPrefs.Instance.FXRatio;
		}
		else
		{
			Debug.LogError("Not Exist Sound Name : " + pathName + "/" + fileName);
		}
	}

	/// <summary>
	/// Returns the area's first dungeon whose skybox prefab name contains "Boss". List.Find returns
	/// a default pair when nothing matches, so the result is then null.
	/// </summary>
	static public DataDungeon GetBossDungeonByBattleAreaID(uint id)
	{
		List<KeyValuePair<uint, DataDungeon>> list = GetDungeonByBattleAreaID(id).ToList();
		return list.Find(p=>p.Value.GetSKYBOX_PREFAB_NAME().Contains("Boss")).Value;
	}

	/// <summary>
	/// Content counts as open unless the openContents table holds a value for it that is 0 or less;
	/// a missing table or key means open. A value that is not an integer makes int.Parse throw.
	/// </summary>
	static public bool isOpenContents(string contents)
	{
		Hashtable ht = NetworkManager.Instance.ServerProperty.GameExtraInfos<Hashtable>("openContents");
		return (ht == null || ht[contents] == null || int.Parse(ht[contents].ToString()) > 0);
	}

	/// <summary>
	/// Maps a dungeon enum ID to the content it opens by testing config strings under
	/// contentsOpenDungeonID in a fixed order; the first string that contains enumID as a substring
	/// wins. The result falls back to Max when nothing matches or when isOpenContents reports the
	/// matched content closed.
	/// </summary>
	static public EContentsByLastDungeon GetOpenContentsByBattleAreaID(string enumID)
	{
		EContentsByLastDungeon result = EContentsByLastDungeon.Max;

		if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidEasy").Contains(enumID))
		{
			result = EContentsByLastDungeon.SingleRaidEasy;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidNormal").Contains(enumID))
		{
			result = EContentsByLastDungeon.SingleRaidNormal;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidHard").Contains(enumID))
		{
			result = EContentsByLastDungeon.SingleRaidHard;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "multiRaidEasy").Contains(enumID))
		{
			result = EContentsByLastDungeon.MultiRaidEasy;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "multiRaidNormal").Contains(enumID))
		{
			result = EContentsByLastDungeon.MultiRaidNormal;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "multiRaidHard").Contains(enumID))
		{
			result = EContentsByLastDungeon.MultiRaidHard;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "arena").Contains(enumID))
		{
			result = EContentsByLastDungeon.Arena;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "treasure").Contains(enumID))
		{
			result = EContentsByLastDungeon.Treasure;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "daily").Contains(enumID))
		{
			result = EContentsByLastDungeon.Daily;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "RaidSpiderQueenEasy").Contains(enumID))
		{
			result = EContentsByLastDungeon.MultiRaidSpiderQueenEasy;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidSpiderQueenEasy").Contains(enumID))
		{
			result = EContentsByLastDungeon.SingleRaidSpiderQueenEasy;
		}
		else if(NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidSpiderQueenNormal").Contains(enumID))
		{
			result = EContentsByLastDungeon.SingleRaidSpiderQueenNormal;
		}

		if(!isOpenContents(result.ToString()))
		{
			result = EContentsByLastDungeon.Max;
		}
		return result;
	}

	/// <summary>
	/// Reverse of GetOpenContentsByBattleAreaID: returns the configured dungeon enum ID for a
	/// content, or empty when the content is closed or not listed. The region difficulty contents
	/// return fixed enum IDs instead of config values.
	/// </summary>
	static public string GetDungeonEnumIDByOpenContent(EContentsByLastDungeon contents)
	{
		if(!isOpenContents(contents.ToString()))
		{
			return string.Empty;
		}
		string result = string.Empty;
	
		switch(contents)
		{
		case EContentsByLastDungeon.SingleRaidEasy:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidEasy");
		}break;
		
		case EContentsByLastDungeon.SingleRaidNormal:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidNormal");
		}break;
		
		case EContentsByLastDungeon.SingleRaidHard:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidHard");
		}break;
		
		case EContentsByLastDungeon.MultiRaidEasy:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "multiRaidEasy");
		}break;
		
		case EContentsByLastDungeon.MultiRaidNormal:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "multiRaidNormal");
		}break;
		
		case EContentsByLastDungeon.MultiRaidHard:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "multiRaidHard");
		}break;
		
		case EContentsByLastDungeon.Arena:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "arena");
		}break;
		
		case EContentsByLastDungeon.Treasure:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "treasure");
		}break;
		
		case EContentsByLastDungeon.Daily:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "daily");
		}break;
		
		case EContentsByLastDungeon.MultiRaidSpiderQueenEasy:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "RaidSpiderQueenEasy");
		}break;
		
		case EContentsByLastDungeon.SingleRaidSpiderQueenEasy:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidSpiderQueenEasy");
		}break;
		
		case EContentsByLastDungeon.SingleRaidSpiderQueenNormal:
		{
			result = NetworkManager.Instance.ServerProperty.GameExtraInfos<string>("contentsOpenDungeonID", "singleRaidSpiderQueenNormal");
		}break;

		case EContentsByLastDungeon.PhedasNormal:
		{
			result = "E_PD_05_20_3_3";
		}break;

		case EContentsByLastDungeon.PhedasHard:
		{
			result = "N_PD_05_20_3_3";
		}break;

		case EContentsByLastDungeon.SaintWestSouthEasy:
		{
			result = "H_PD_05_20_3_3";
		}break;

		case EContentsByLastDungeon.SaintWestSouthNormal:
		{
			result = "E_SW_05_40_3_3";
		}break;

		case EContentsByLastDungeon.SaintWestSouthHard:
		{
			result = "N_SW_05_40_3_3";
		}break;

		case EContentsByLastDungeon.SaintWestNorthEasy:
		{
			result = "H_SW_05_40_3_3";
		}break;

		case EContentsByLastDungeon.SaintWestNorthNormal:
		{
			result = "E_SWN_05_20_3_3";
		}break;

		case EContentsByLastDungeon.SaintWestNorthHard:
		{
			result = "N_SWN_05_20_3_3";
		}break;
		}
		
		return result;
	}

	/// <summary>
	/// Difficulty label from the enum ID prefix "E_", "N_" or "H_"; other prefixes give an empty
	/// string, and at least two characters are required.
	/// </summary>
	static public string GetDungeonLevelStringByEnumID(string enumID)
	{
		if(enumID[0] == 'E' && enumID[1] == '_')
		{
			return string.Format("[{0}]", Localization.instance.Get("Easy"));
		}
		else if(enumID[0] == 'N' && enumID[1] == '_')
		{
			return string.Format("[{0}]", Localization.instance.Get("Normal"));
		}
		else if(enumID[0] == 'H' && enumID[1] == '_')
		{
			return string.Format("[{0}]", Localization.instance.Get("Hard"));
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Message box callback in which button 1 opens the Shop window. data may pick a tab by number:
	/// any parsed value below 5, negatives included, is cast to UIShop.Tab, and anything else keeps
	/// VipRecharge.
	/// </summary>
	static public void OnMessageBoxCallback_Recharge(int buttonIndex, string data)
	{
		if(buttonIndex == 1)
		{
			UIWindow window = UIWindowManager.Instance.GetUIWindow("Shop");
			if(window != null)
			{
				window.gameObject.SetActive(true);

				UIShop.Tab tab = UIShop.Tab.VipRecharge;
				if(!string.IsNullOrEmpty(data))
				{
					int idx = 3;
					if(int.TryParse(data, out idx) && idx < 5)
					{
						tab = (UIShop.Tab)idx;
					}
				}
				window.gameObject.GetComponent<UIShop>().SetShopState(tab);
			}
		}
	}
	
	/// <summary>
	/// Applies a goods update from the server. goodsType and goods are unboxed as long, so the
	/// table must hold long values; types without a branch are ignored.
	/// </summary>
	static public void SetMyGoods(Hashtable data)
	{
		int goodsType = (int)(long)data["goodsType"];
		if(goodsType == (int)EGoodsType.Cash)
		{
			Root.Instance.UserInfo.SetCash((int)(long)data["goods"]);
		}
		else if(goodsType == (int)EGoodsType.Gold)
		{
			Root.Instance.UserInfo.SetGold((int)(long)data["goods"]);
		}
		else if(goodsType == (int)EGoodsType.PStamina)
		{
			Root.Instance.UserInfo.PStamina = (int)(long)data["goods"];
		}
		else if(goodsType == (int)EGoodsType.Stamina)
		{
			Root.Instance.UserInfo.Stamina = (int)(long)data["goods"];
		}
		else if(goodsType == (int)EGoodsType.SkullRing)
		{
			Root.Instance.UserInfo.SetSkullRing((int)(long)data["goods"]);
		}
		else if(goodsType == (int)EGoodsType.Trophy)
		{
			Root.Instance.UserInfo.SetTrophy((int)(long)data["goods"]);
		}
		else if(goodsType == (int)EGoodsType.Gem)
		{
			Root.Instance.UserInfo.SetGem((int)(long)data["goods"]);
		}
		else if(goodsType == (int)EGoodsType.AllyPoint)
		{
			Root.Instance.UserInfo.SetAllyPoint((int)(long)data["goods"]);
		}
	}

	/// <summary>
	/// Rebuilds the reward grid: removes every child of parent, then clones the templates that
	/// state.SetActive returns for goods-type names and parents the clones under the grid. A
	/// Package value, given as a numeric ID or an enum ID, expands into one entry per reward unless
	/// ignorePackage is set, in which case the package shows as a single entry. A positive userExp
	/// adds a UserExp entry with its first label set to the amount.
	/// </summary>
	static public void RefreshRewardList(UIGrid parent, XSUIState state, EGoodsType type, string value, GameObject listener = null, int userExp = 0, bool ignorePackage = false)
	{
		GameObjectHelper.DestroyAllChild(parent.gameObject);
		
		if(type == EGoodsType.Package && !ignorePackage)
		{
			uint id;
			// Non-numeric values are treated as package enum IDs; an unknown package adds nothing.
			if(!uint.TryParse(value, out id))
			{
				id = DataPackage.GetIDByEnumID(value);
			}
			
			DataPackage package;
			if(DataPackage.GetDicDataPackage().TryGetValue(id, out package))
			{
				for(int i = 0; i < package.GetREWARD_TYPECount(); ++i)
				{
					GameObject preFab = state.SetActive(((EGoodsType)package.GetREWARD_TYPE(i)).ToString());
					if(preFab != null)
					{
						GameObject go = (GameObject)UnityEngine.Object.Instantiate(preFab, new Vector3(0,0,0), Quaternion.identity);
						go.SetActive(true);
						go.name = go.name.Replace("(Clone)", string.Empty);
						
						// Assigning transform.parent keeps the world position, so scale and local
						// position are reset afterwards to sit at the grid origin.
						go.transform.parent = parent.gameObject.transform;
						go.transform.localScale = Vector3.one;
						go.transform.localPosition = Vector3.zero;
						
						if(listener != null)
						{
							NGUITools.SetLayer(go, listener.layer);
						}
						
						// Rewards of type 12 carry "id,count" and are split, so the count part
						// must be an integer.
						if(package.GetREWARD_TYPE(i) == 12)
						{
							var packs = package.GetREWARD_VALUE(i).Split(',');
							SetRewardItem(go, (EGoodsType)package.GetREWARD_TYPE(i), packs[0].ToString(), int.Parse(packs[1]));
						}
						else
						{
							SetRewardItem(go, (EGoodsType)package.GetREWARD_TYPE(i), package.GetREWARD_VALUE(i));
							// Type 20 rewards also get their gacha icon.
							if(package.GetREWARD_TYPE(i) == 20)
							{
								SetCharacterGachaIcon(go, package.GetREWARD_VALUE(i));
							}
						}
					}
				}
			}
		}
		else
		{
			GameObject preFab = state.SetActive(type.ToString());
			if(preFab != null)
			{
				GameObject go = (GameObject)UnityEngine.Object.Instantiate(preFab, new Vector3(0,0,0), Quaternion.identity);
				go.SetActive(true);
				go.name = go.name.Replace("(Clone)", string.Empty);
				
				go.transform.parent = parent.gameObject.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				
				if(listener != null)
				{
					NGUITools.SetLayer(go, listener.layer);
				}
				
				// Material values are "id,count", split the same way as type-12 package rewards.
				if(type == EGoodsType.Material)
				{
					var packs = value.Split(',');
					SetRewardItem(go, type, packs[0], int.Parse(packs[1]));
				}
				else
				{
					SetRewardItem(go, type, value);
					if(type == EGoodsType.CharacterGacha)
					{
						SetCharacterGachaIcon(go, value);
					}
				}
			}
		}
		
		if(userExp > 0)
		{
			GameObject expPreFab = state.SetActive("UserExp");
			if(expPreFab != null)
			{
				GameObject go = (GameObject)UnityEngine.Object.Instantiate(expPreFab, new Vector3(0,0,0), Quaternion.identity);
				go.SetActive(true);
				go.name = go.name.Replace("(Clone)", string.Empty);
				
				go.transform.parent = parent.gameObject.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				
				if(listener != null)
				{
					NGUITools.SetLayer(go, listener.layer);
				}
				
				UILabel[] labels = go.GetComponentsInChildren<UILabel>(true);
				if(labels != null && labels.Length > 0)
				{
					labels[0].text = userExp.ToString();
					labels[0].gameObject.SetActive(true);
				}
			}
		}
		// Makes the NGUI grid lay out the new children on its next update.
		parent.repositionNow = true;
	}

	/// <summary>
	/// Sets the imgGacha sprite from the gacha row's ICON; non-numeric values and a missing child
	/// leave the entry unchanged.
	/// </summary>
	static public void SetCharacterGachaIcon(GameObject go, string value)
	{
		uint id;
		if(uint.TryParse(value, out id))
		{
			DataGacha data = DataGacha.GetByID(id);
			if(data.GetICON() != null)
			{
				Transform trans = GameObjectHelper.Search(go.transform, "imgGacha");
				if(trans != null)
				{
					UISprite sprite = trans.GetComponent<UISprite>();
					if(sprite != null)
					{
						sprite.spriteName = data.GetICON();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fills one reward entry. Characters, equipment and materials resolve a numeric ID or an enum
	/// ID and fill the first matching frame: a character frame, or an item frame with count 1 for
	/// equipment and the passed count for materials. Other types show value in their first label,
	/// but only when IsGoods accepts the type.
	/// </summary>
	static public void SetRewardItem(GameObject item, EGoodsType type, string value, int count = 0)
	{
		if(type == EGoodsType.Character)
		{
			UICharacterFrameLow[] frames = item.GetComponentsInChildren<UICharacterFrameLow>(true);
			if(frames.Length > 0)
			{
				uint id;
				if(!uint.TryParse(value, out id))
				{
					id = GameHelper.GetIDByEnumID(value);
				}
				
				UIManagerHelper.SetCharacterFrameLowByID(frames[0].gameObject, id);
			}
		}
		else if(type == EGoodsType.Equipment)
		{
			UIItemFrame[] frames = item.GetComponentsInChildren<UIItemFrame>(true);
			if(frames.Length > 0)
			{
				uint id;
				if(!uint.TryParse(value, out id))
				{
					id = GameHelper.GetIDByEnumID(value);
				}
				
				UIManagerHelper.SetItemFrame(frames[0].gameObject, id, 1);
			}
		}
		else if(type == EGoodsType.Material)
		{
			UIItemFrame[] frames = item.GetComponentsInChildren<UIItemFrame>(true);
			if(frames.Length > 0)
			{
				uint id;
				if(!uint.TryParse(value, out id))
				{
					id = GameHelper.GetIDByEnumID(value);
				}
				
				UIManagerHelper.SetItemFrame(frames[0].gameObject, id, count);
			}
		}
		else
		{
			UILabel[] labels = item.GetComponentsInChildren<UILabel>(true);
			if(labels != null && labels.Length > 0 && IsGoods(type))
			{
				labels[0].text = value;
				labels[0].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sorts list in place by the chosen key, ascending for Up orders and descending for Down
	/// orders. Ties fall back to ascending actor ID and then ascending Key, so equal keys keep a
	/// fixed order. Unknown align values leave the list unsorted.
	/// </summary>
	static public void Sort(ref List<CharInfo> list, ECharacterListAlign align)
	{
		switch(align)
		{
		case ECharacterListAlign.RoleUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetECLASSTYPE() != r.CharacterData.GetECLASSTYPE())
				{
					return l.CharacterData.GetECLASSTYPE() - r.CharacterData.GetECLASSTYPE();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{// 정렬을하기위해 필요
					// Casting IDs to int before subtracting keeps the result signed, where uint
					// subtraction would wrap to a large positive value.
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
		}break;
		case ECharacterListAlign.RoleDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetECLASSTYPE() != r.CharacterData.GetECLASSTYPE())
				{
					return r.CharacterData.GetECLASSTYPE() - l.CharacterData.GetECLASSTYPE();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{// 정렬을하기위해 필요
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
		}break;
		case ECharacterListAlign.LevelUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.Level != r.Level)
				{
					return l.Level - r.Level;
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
		}break;
		
		case ECharacterListAlign.LevelDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.Level != r.Level)
				{
					return r.Level - l.Level;
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
			
		}break;
		case ECharacterListAlign.GradeUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetGRADE() != r.CharacterData.GetGRADE())
				{
					return l.CharacterData.GetGRADE() - r.CharacterData.GetGRADE();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
			
		}break;
		case ECharacterListAlign.GradeDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetGRADE() != r.CharacterData.GetGRADE())
				{
					return r.CharacterData.GetGRADE() - l.CharacterData.GetGRADE();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
			
		}break;
		case ECharacterListAlign.DefenceUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				// Defence and damage orders compare truncated differences with no tie-break, so
				// characters less than 1 apart compare equal and their order is not fixed.
				return (int)(StatHelper.expectDefence(l, true, true) - StatHelper.expectDefence(r, true, true));
			});
			
		}break;
		
		case ECharacterListAlign.DefenceDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				return (int)(StatHelper.expectDefence(r, true, true) - StatHelper.expectDefence(l, true, true));
			});
			
		}break;
		
		case ECharacterListAlign.DamageUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				return (int)(StatHelper.damagePerSecond(l, true, true) - StatHelper.damagePerSecond(r, true, true));
			});
			
		}break;
		case ECharacterListAlign.DamageDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				return (int)(StatHelper.damagePerSecond(r, true, true) - StatHelper.damagePerSecond(l, true, true));
			});
			
		}break;
		case ECharacterListAlign.AttackTypeUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetATK_TYPE() != r.CharacterData.GetATK_TYPE())
				{
					return (int)l.CharacterData.GetATK_TYPE() - (int)r.CharacterData.GetATK_TYPE();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
		}break;
		case ECharacterListAlign.AttackTypeDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetATK_TYPE() != r.CharacterData.GetATK_TYPE())
				{
					return (int)r.CharacterData.GetATK_TYPE() - (int)l.CharacterData.GetATK_TYPE();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
		}break;
		case ECharacterListAlign.NationUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetNATION() != r.CharacterData.GetNATION())
				{
					return (int)l.CharacterData.GetNATION() - (int)r.CharacterData.GetNATION();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
		}break;
		case ECharacterListAlign.NationDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CharacterData.GetNATION() != r.CharacterData.GetNATION())
				{
					return (int)r.CharacterData.GetNATION() - (int)l.CharacterData.GetNATION();
				}
				else if(l.CharacterData.GetID() != r.CharacterData.GetID())
				{
					return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
				}
				else
				{
					return (int)l.Key - (int)r.Key;
				}
			});
		}break;
		case ECharacterListAlign.GetUp:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CreateDate != r.CreateDate)
				{
					// Differences are in whole seconds, so creation times less than a second apart
					// compare equal.
					return (int)(l.CreateDate - r.CreateDate).TotalSeconds;
				}
				else
				{
					if(l.CharacterData.GetID() != r.CharacterData.GetID())
					{
						return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
					}
					else
					{
						return (int)l.Key - (int)r.Key;
					}
				}
			});
		}break;
		case ECharacterListAlign.GetDown:
		{
			list.Sort((CharInfo l, CharInfo r) =>
			{
				if(l.CreateDate != r.CreateDate)
				{
					return (int)(r.CreateDate - l.CreateDate).TotalSeconds;
				}
				else
				{
					if(l.CharacterData.GetID() != r.CharacterData.GetID())
					{
						return (int)l.CharacterData.GetID() - (int)r.CharacterData.GetID();
					}
					else
					{
						return (int)l.Key - (int)r.Key;
					}
				}
			});
		}break;
		}
	}
}
