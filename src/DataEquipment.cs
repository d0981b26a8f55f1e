/*
 * Equipment entry getters; GRADE is returned as uint here, and APPLY_STAT is an indexed column
 * with a count getter.
 */
using System.Collections.Generic;

public class DataEquipment : DataTable<DataEquipment>
{
	public static Dictionary<uint, DataEquipment> GetDicDataEquipment() { return dic; }

	public uint GetSTATE() { return U("STATE"); }
	public string GetNAME() { return S("NAME"); }
	public string GetICON() { return S("ICON"); }
	public uint GetTYPE() { return U("TYPE"); }
	public uint GetSUB_TYPE() { return U("SUB_TYPE"); }
	public uint GetGRADE() { return U("GRADE"); }
	public uint GetGACHA_GRADE() { return U("GACHA_GRADE"); }
	public int GetLEVEL() { return I("LEVEL"); }
	/// <summary>
	/// Links to another DataEquipment entry, so upgrades form a chain within the same table.
	/// </summary>
	public DataEquipment GetUPGRADE_ITEM_ID() { return R<DataEquipment>("UPGRADE_ITEM_ID"); }
	public int GetAPPLY_STATCount() { return L("APPLY_STAT").Length; }
	public uint GetAPPLY_STAT(int index) { return U("APPLY_STAT", index); }
}
