/*
 * Region entry getters and eRegionID; the enum is not in value order, since EVENT (620001) follows
 * TUTORIAL_EASY (650000).
 */
using System.Collections.Generic;

public class DataRegion : DataTable<DataRegion>
{
	public enum eRegionID
	{
		SAINTWEST_EASY = 500001,
		SAINTWEST_NORMAL = 500002,
		SAINTWEST_HARD = 500003,
		TUTORIAL_EASY = 650000,
		EVENT = 620001,
	}

	public static Dictionary<uint, DataRegion> GetDicDataRegion() { return dic; }

	public uint GetSTATE() { return U("STATE"); }
	public string GetNAME() { return S("NAME"); }
	public uint GetDIFFICULTY() { return U("DIFFICULTY"); }
}
