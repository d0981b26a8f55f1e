/*
 * Dungeon entry getters plus eDungeonID, the named dungeon ids. The getters link a dungeon to
 * other tables: its battle area (and through that its region), the dungeon that opens it, its boss
 * actor and a DataDropInfo entry. The rest return numbers or prefab and file name strings.
 */
using System.Collections.Generic;

public class DataDungeon : DataTable<DataDungeon>
{
	/// <summary>
	/// Values are explicit and grouped in blocks such as 800001, 820001 and 830001; dic keys are
	/// uint, so a member must be cast before a lookup.
	/// </summary>
	public enum eDungeonID
	{
		E_SW_01_01_1_3 = 800001,
		E_SW_01_02_2_3 = 800002,
		E_SW_01_03_3_3 = 800003,
		E_SW_02_04_1_3 = 800004,
		E_SW_02_05_2_3 = 800005,
		E_SW_02_06_3_3 = 800006,
		N_SW_01_01_1_3 = 800007,
		N_SW_01_02_2_3 = 800008,
		N_SW_01_03_3_3 = 800009,
		H_SW_01_01_1_3 = 800010,
		EV_KINGS01_01_1_2 = 820001,
		EV_KINGS01_02_2_2 = 820002,
		EV_SPECIAL_01_1_1 = 820011,
		DAILY_FIRE_1_3 = 830001,
		DAILY_FIRE_2_3 = 830002,
		DAILY_FIRE_3_3 = 830003,
		DAILY_FIRE_4_3 = 830004,
		DAILY_WATER_1_3 = 830011,
		DAILY_WOOD_1_3 = 830021,
		DAILY_METAL_1_3 = 830031,
		DAILY_EARTH_1_3 = 830041,
		DAILY_WIND_1_3 = 830051,
		DAILY_LIGHT_1_3 = 830061,
		I_E_SW_1 = 840001,
		I_N_SW_1 = 840002,
		T_TU_01_01_1_4 = 850001,
		T_TU_01_02_2_4 = 850002,
		T_TU_01_03_3_4 = 850003,
		T_TU_01_04_4_4 = 850004,
		N_SWN_RAID_SINGLE = 860001,
		N_SWN_RAID_MULTI = 860002,
		N_SWN_RAID_SINGLE_NORMAL = 860003,
		N_CYC_RAID_SINGLE_EASY = 860011,
		N_CYC_RAID_SINGLE_NORMAL = 860012,
		N_CYC_RAID_SINGLE_HARD = 860013,
		N_CYC_RAID_MULTI_EASY = 860014,
		N_CYC_RAID_MULTI_NORMAL = 860015,
		N_CYC_RAID_MULTI_HARD = 860016,
		PROLOGUE_DUNGEON = 888888,
		/// <summary>
		/// The only negative member, so it is the smallest value, not the largest; cast to uint it
		/// would be 4294967295.
		/// </summary>
		DUNGEON_MAX = -1,
	}

	public static Dictionary<uint, DataDungeon> GetDicDataDungeon() { return dic; }

	public uint GetSTATE() { return U("STATE"); }
	public uint GetTYPE() { return U("TYPE"); }
	public string GetNAME() { return S("NAME"); }
	public string GetDESC() { return S("DESC"); }
	public DataBattleArea GetBATTLEAREA_ID() { return R<DataBattleArea>("BATTLEAREA_ID"); }
	public DataDungeon GetOPEN_TRIGGER_DUNGEON_ID() { return R<DataDungeon>("OPEN_TRIGGER_DUNGEON_ID"); }
	public DataActor GetDUNGEON_BOSS_MONSTER_ID() { return R<DataActor>("DUNGEON_BOSS_MONSTER_ID"); }
	/// <summary>
	/// Returns a DataDropInfo entry, whose GetDUNGEON_ID in turn returns a DataDungeon.
	/// </summary>
	public DataDropInfo GetDROP_MONSTER_GROUP_ID() { return R<DataDropInfo>("DROP_MONSTER_GROUP_ID"); }
	public int GetCOST_STAMINA() { return I("COST_STAMINA"); }
	public int GetCLEAR_EXP() { return I("CLEAR_EXP"); }
	public int GetENTER_COUNT() { return I("ENTER_COUNT"); }
	public string GetSKYBOX_PREFAB_NAME() { return S("SKYBOX_PREFAB_NAME"); }
	public string GetBATTLEGROUND_PREFAB_NAME() { return S("BATTLEGROUND_PREFAB_NAME"); }
	public string GetIMPORT_FILE_NAME() { return S("IMPORT_FILE_NAME"); }
}
