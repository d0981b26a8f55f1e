/// <summary>
/// 인벤토리 Item의 공통 부분. 장비(EquipItem)와 재료(MaterialItem)가 상속한다.
/// </summary>
public abstract class InvenItem
{
	/// <summary>
	/// Items added since the inventory was last opened; the bottom menu shows it as a badge.
	/// </summary>
	public static int newCount = 0;

	public uint key;
	public virtual uint id { get; protected set; }
	public int bundleCount { get; set; }
	public int idx;

	public abstract uint GetGRADE();
	public abstract uint GetTYPE();
	public abstract int GetLEVEL();
	public abstract string GetNAME();

	public abstract UIItemInventory.Tab inventoryTab { get; }
	public virtual int priceOfSale { get; }
	public abstract int priceOfEnchant { get; }
	public virtual int priceOfUpgrade { get; }

	public virtual bool isConsumable { get { return false; } }
	public virtual bool isMaterial { get { return false; } }
	public virtual bool isEquipment { get { return false; } }
	public virtual bool isJewel { get { return false; } }

	public virtual bool equalTo(InvenItem other)
	{
		return other == this;
	}

	public abstract void Uprade();
	public abstract void Sell();
	public abstract void Sell(int count);
	public abstract void SetUI(UIItemFrame ui);
	public abstract void SetUI(UIItemDetailInfo ui);

	public virtual void Consume(uint characterKey)
	{
		Debug.Log("item can not Consume!");
	}

	public virtual void Equip(uint characterKey, int slotIndex)
	{
		Debug.Log("item can not Equip!");
	}
}
