/*
 * Attendance entry getters: a NAME per index, plus reward types and values per index, with the
 * count taken from the REWARD_TYPE column.
 */
using System.Collections.Generic;

public class DataAttendance : DataTable<DataAttendance>
{
	public static Dictionary<uint, DataAttendance> GetDicDataAttendance() { return dic; }

	public string GetNAME(int index) { return At("NAME", index); }
	public int GetREWARD_TYPECount() { return L("REWARD_TYPE").Length; }
	public uint GetREWARD_TYPE(int index) { return U("REWARD_TYPE", index); }
	public string GetREWARD_VALUE(int index) { return At("REWARD_VALUE", index, ';'); }
}
