/*
 * Special shop entry getters; LAST_DUNGEON_ID yields a DataDungeon entry, DAILY_REFRESH_TIME is an
 * unparsed string, and LIMIT_USER_LEVEL is an int.
 */
using System.Collections.Generic;

public class DataSpecialShop : DataTable<DataSpecialShop>
{
	public static Dictionary<uint, DataSpecialShop> GetDicDataSpecialShop() { return dic; }

	public uint GetTYPE() { return U("TYPE"); }
	public string GetNAME() { return S("NAME"); }
	public string GetDAILY_REFRESH_TIME() { return S("DAILY_REFRESH_TIME"); }
	public int GetLIMIT_USER_LEVEL() { return I("LIMIT_USER_LEVEL"); }
	public DataDungeon GetLAST_DUNGEON_ID() { return R<DataDungeon>("LAST_DUNGEON_ID"); }
}
