/*
 * Mission entry getters for category, term, condition, count, reward and text columns, each passed
 * to a DataTable helper by column name.
 */
using System.Collections.Generic;

public class DataCompletion : DataTable<DataCompletion>
{
	public static Dictionary<uint, DataCompletion> GetDicDataCompletion() { return dic; }

	public uint GetCATEGORY() { return U("CATEGORY"); }
	public uint GetTYPE() { return U("TYPE"); }
	public uint GetTERM_TYPE() { return U("TERM_TYPE"); }
	public string GetCONDITION() { return S("CONDITION"); }
	public int GetCOUNT() { return I("COUNT"); }
	public int GetLIMIT_USER_LEVEL() { return I("LIMIT_USER_LEVEL"); }
	/// <summary>
	/// Start and end times come back as raw strings; no parsing happens here.
	/// </summary>
	public string GetSTART_TIME() { return S("START_TIME"); }
	public string GetEND_TIME() { return S("END_TIME"); }
	/// <summary>
	/// Points at another DataCompletion entry, so entries can chain one to the next.
	/// </summary>
	public DataCompletion GetOPEN_ACHIEVEMENT_ID() { return R<DataCompletion>("OPEN_ACHIEVEMENT_ID"); }
	public uint GetREWARD_TYPE() { return U("REWARD_TYPE"); }
	public string GetREWARD_VALUE() { return S("REWARD_VALUE"); }
	public string GetNAME() { return S("NAME"); }
	public string GetDESC() { return S("DESC"); }
	public string GetSUB_DESC() { return S("SUB_DESC"); }
}
