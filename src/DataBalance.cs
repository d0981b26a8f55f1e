/*
 * Balance entry with an indexed LEVEL column and a getter for its length.
 */
using System.Collections.Generic;

public class DataBalance : DataTable<DataBalance>
{
	public static Dictionary<uint, DataBalance> GetDicDataBalance() { return dic; }

	public int GetLEVELCount() { return L("LEVEL").Length; }
	public int GetLEVEL(int index) { return I("LEVEL", index); }
}
