/// <summary>
/// An equipment picked up in a dungeon, with the values its stats rolled.
/// </summary>
public class ItemInfo
{
	public DataEquipment data;
	/// <summary>
	/// One value per APPLY_STAT of the data, in the same order.
	/// </summary>
	public float[] StatValues;
}
