/*
 * Reads one entry of the actor table through typed getters, each passing its column name to a
 * DataTable helper and returning the result as the declared type. The getters returning
 * DataBalance, DataActor or DataSkill give entries of those tables, so an actor links to its
 * experience table, related actors and skills.
 */
using System.Collections.Generic;

public partial class DataActor : DataTable<DataActor>
{
	public static Dictionary<uint, DataActor> GetDicDataActor() { return dic; }

	public uint GetSTATE() { return U("STATE"); }
	public string GetNAME() { return S("NAME"); }
	/// <summary>
	/// Cast to byte; in an unchecked context 256 becomes 0.
	/// </summary>
	public byte GetGRADE() { return (byte)I("GRADE"); }
	public uint GetGACHA_GRADE() { return U("GACHA_GRADE"); }
	public uint GetROLE() { return U("ROLE"); }
	public byte GetECLASSTYPE() { return (byte)I("ECLASSTYPE"); }
	public uint GetATK_TYPE() { return U("ATK_TYPE"); }
	public uint GetNATION() { return U("NATION"); }
	public uint GetSCENARIO() { return U("SCENARIO"); }
	public uint GetCHARACTER_TYPE() { return U("CHARACTER_TYPE"); }
	public int GetMAX_LEVEL() { return I("MAX_LEVEL"); }
	public int GetSTATIC_ENCHANT_RATE() { return I("STATIC_ENCHANT_RATE"); }
	public string GetPREFAB_NAME() { return S("PREFAB_NAME"); }
	public string GetPORTRAIT_NAME() { return S("PORTRAIT_NAME"); }
	public string GetICON_NAME() { return S("ICON_NAME"); }
	public DataBalance GetEXP_TABLE() { return R<DataBalance>("EXP_TABLE"); }
	public DataActor GetROOT_CHARACTER() { return R<DataActor>("ROOT_CHARACTER"); }
	public DataActor GetUPGRADE_CHAR_ID() { return R<DataActor>("UPGRADE_CHAR_ID"); }
	public DataActor GetDROP_CHAR_ID() { return R<DataActor>("DROP_CHAR_ID"); }
	public DataSkill GetSKILL_ID(int index) { return R<DataSkill>("SKILL_ID", index); }
}
