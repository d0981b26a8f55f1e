/// <summary>
/// Hero event rewards by index; the nested REWARD_TYPE names 0 (NONE) to 3, though GetREWARD_TYPE
/// returns a plain uint.
/// </summary>
public class DataHeroEvent : DataTable<DataHeroEvent>
{
	public enum REWARD_TYPE
	{
		NONE,
		REWARD_CHARACTER,
		REWARD_EQUIPMENT,
		REWARD_MATERIAL,
	}

	public int GetREWARD_TYPECount() { return L("REWARD_TYPE").Length; }
	public uint GetREWARD_TYPE(int index) { return U("REWARD_TYPE", index); }
	public string GetREWARD_VALUE(int index) { return At("REWARD_VALUE", index, ';'); }
}
