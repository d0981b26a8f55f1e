/*
 * Material entry getters; GetUPGRADE_ITEM_ID links to another DataMaterial, the same chaining
 * DataEquipment uses, and GRADE comes back as uint.
 */
using System.Collections.Generic;

public class DataMaterial : DataTable<DataMaterial>
{
	public static Dictionary<uint, DataMaterial> GetDicDataMaterial() { return dic; }

	public string GetNAME() { return S("NAME"); }
	public string GetICON() { return S("ICON"); }
	public uint GetTYPE() { return U("TYPE"); }
	public uint GetGRADE() { return U("GRADE"); }
	public uint GetGACHA_GRADE() { return U("GACHA_GRADE"); }
	public int GetLEVEL() { return I("LEVEL"); }
	public DataMaterial GetUPGRADE_ITEM_ID() { return R<DataMaterial>("UPGRADE_ITEM_ID"); }
}
