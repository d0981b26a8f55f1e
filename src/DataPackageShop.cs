/*
 * Package shop entry getters covering display text, rebuy rules, popup settings and a purchase
 * condition. The TYPE columns come back as raw uint values, and nothing here casts them to the
 * EPackageShop enums. POPUP_RATE is the only float.
 */
using System.Collections.Generic;

public class DataPackageShop : DataTable<DataPackageShop>
{
	public static Dictionary<uint, DataPackageShop> GetDicDataPackageShop() { return dic; }

	public uint GetSTATE() { return U("STATE"); }
	public string GetNAME() { return S("NAME"); }
	public string GetDESC() { return S("DESC"); }
	public string GetITEMS() { return S("ITEMS"); }
	public string GetBACKGRUOND_URL() { return S("BACKGRUOND_URL"); }
	public uint GetREBUY_TYPE() { return U("REBUY_TYPE"); }
	public int GetREBUY_PERIOD() { return I("REBUY_PERIOD"); }
	public string GetREBUY_DESC() { return S("REBUY_DESC"); }
	public uint GetPOPUP_TYPE() { return U("POPUP_TYPE"); }
	public float GetPOPUP_RATE() { return F("POPUP_RATE"); }
	public uint GetCONDITION_TYPE() { return U("CONDITION_TYPE"); }
	public uint GetCONDITION_VALUE() { return U("CONDITION_VALUE"); }
	public uint GetCONDITION_SIGN_TYPE() { return U("CONDITION_SIGN_TYPE"); }
}
