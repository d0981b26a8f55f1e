/*
 * Battle area entry getters; GetREGION_ID yields a DataRegion entry, the link a dungeon follows
 * through GetBATTLEAREA_ID to reach its region.
 */
using System.Collections.Generic;

public class DataBattleArea : DataTable<DataBattleArea>
{
	public static Dictionary<uint, DataBattleArea> GetDicDataBattleArea() { return dic; }

	public uint GetSTATE() { return U("STATE"); }
	public uint GetTYPE() { return U("TYPE"); }
	public string GetNAME() { return S("NAME"); }
	public string GetDESC() { return S("DESC"); }
	public DataRegion GetREGION_ID() { return R<DataRegion>("REGION_ID"); }
	public bool GetOPEN_FLAG() { return B("OPEN_FLAG"); }
	public uint GetEVENT_TYPE() { return U("EVENT_TYPE"); }
	public uint GetLIMIT_DAYS() { return U("LIMIT_DAYS"); }
}
