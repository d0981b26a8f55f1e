/*
 * Package entry with indexed reward types and values; ePackageID names four package ids, 2700001
 * to 2700004.
 */
using System.Collections.Generic;

public class DataPackage : DataTable<DataPackage>
{
	public enum ePackageID
	{
		PACKAGE_STARTER = 2700001,
		PACKAGE_ULTIMATE = 2700002,
		PACKAGE_ATTENDANCE = 2700003,
		PACKAGE_MISSION = 2700004,
	}

	public static Dictionary<uint, DataPackage> GetDicDataPackage() { return dic; }

	public int GetREWARD_TYPECount() { return L("REWARD_TYPE").Length; }
	public uint GetREWARD_TYPE(int index) { return U("REWARD_TYPE", index); }
	/// <summary>
	/// Passes ';' to At as a third argument, as DataAttendance and DataHeroEvent do.
	/// </summary>
	public string GetREWARD_VALUE(int index) { return At("REWARD_VALUE", index, ';'); }
}
