/*
 * Drop entry getters; GetDUNGEON_ID leads back to a DataDungeon, and the random value and ratio
 * columns come back as unparsed strings.
 */
using System.Collections.Generic;

public partial class DataDropInfo : DataTable<DataDropInfo>
{
	public static Dictionary<uint, DataDropInfo> GetDicDataDropInfo() { return dic; }

	public uint GetTYPE() { return U("TYPE"); }
	public DataDungeon GetDUNGEON_ID() { return R<DataDungeon>("DUNGEON_ID"); }
	public string GetRANDOM_VALUE() { return S("RANDOM_VALUE"); }
	public string GetRANDOM_RATIO() { return S("RANDOM_RATIO"); }
}
