/*
 * Shop entry getters for category, cost, value, bonus, purchase limits and store keys. Most cost
 * and limit columns come back as strings, COST, ANDROID_COST and LIMITED_COUNT among them, while
 * MY_CARD_COST, VIP_POINT and REBUY_PERIOD are ints, so callers do any parsing.
 */
using System.Collections.Generic;

public class DataShop : DataTable<DataShop>
{
	public static Dictionary<uint, DataShop> GetDicDataShop() { return dic; }

	/// <summary>
	/// CATEGORY and COST_TYPE return raw uint values, not enum types.
	/// </summary>
	public uint GetCATEGORY() { return U("CATEGORY"); }
	public string GetNAME() { return S("NAME"); }
	public string GetDESC() { return S("DESC"); }
	public string GetICON() { return S("ICON"); }
	public uint GetCOST_TYPE() { return U("COST_TYPE"); }
	public string GetCOST() { return S("COST"); }
	public string GetANDROID_COST() { return S("ANDROID_COST"); }
	public int GetMY_CARD_COST() { return I("MY_CARD_COST"); }
	public string GetDC() { return S("DC"); }
	public string GetVALUE() { return S("VALUE"); }
	public string GetVALUE_TYPE() { return S("VALUE_TYPE"); }
	public string GetBONUS() { return S("BONUS"); }
	public int GetVIP_POINT() { return I("VIP_POINT"); }
	public uint GetLIMITED_TYPE() { return U("LIMITED_TYPE"); }
	public string GetLIMITED_COUNT() { return S("LIMITED_COUNT"); }
	public int GetREBUY_PERIOD() { return I("REBUY_PERIOD"); }
	public string GetGOOGLE_STORE_KEY() { return S("GOOGLE_STORE_KEY"); }
	public string GetT_STORE_KEY() { return S("T_STORE_KEY"); }
}
