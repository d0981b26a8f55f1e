using UnityEngine;

/// <summary>
/// 보석 데이터에 대한 인벤토리 Item. 
/// 보석은 무기, 방어구, 장신구 등에 소켓으로 Equip 가능하다.
/// </summary>
public class JewelItem : EquipItem
{
	public JewelItem()
	{
	}

	/// <summary>
	/// This is the keyed constructor. The socket constructor below sets only id, parent and socket,
	/// so it leaves key and count at their defaults.
	/// </summary>
	public JewelItem(uint key, uint id, int count)
		: base(key, id, count)
	{
	}

	/// <summary>
	/// 처음 서버에 접속해서 보석을 인벤토리에 넣을때 사용하는 생성자
	/// </summary>
	public JewelItem(uint id, EquipItem parent, int socket)
	{
		this.id = id;
		this.parent = parent;
		this.socket = socket;
	}

	/// <summary>
	/// 엑세서리나 장비를 저장
	/// </summary>
	public EquipItem parent
	{
		get;
		private set;
	}

	/// <summary>
	/// 어떤 부위에 붙어있는지를 저장하는 인덱스
	/// </summary>
	public int socket
	{
		get;
		private set;
	}

	/// <summary>
	/// Jewels cannot be upgraded, enchanted or equipped to a character, so these overrides only
	/// log.
	/// </summary>
	public override void Uprade()
	{
		Debug.Log("jewel can not Uprade!");
	}

	public override void Craft()
	{
		base.Craft();
	}

	public override void Enchant(string materialsIDAndCount)
	{
		Debug.Log("jewel can not Enchant!");
	}

	public override void Equip(uint characterKey, int slotIndex)
	{
		Debug.Log("jewel can not Equip!");
	}

	/// <summary>
	/// Jewels are listed under the Consume tab and report false for isEquipment, even though the
	/// class derives from EquipItem.
	/// </summary>
	public override UIItemInventory.Tab inventoryTab
	{
		get { return UIItemInventory.Tab.Consume; }
	}

	public override bool isEquipment
	{
		get { return false; }
	}

	public override bool isJewel
	{
		get { return true; }
	}

	/// <summary>
	/// 현재 보석이 어떤 소켓에 붙을 수 없는지에 대한 게임 룰
	/// </summary>
	public EEquipItemType socketPair
	{
		get
		{
			// Each jewel type maps to the one equipment type it pairs with. Any other type gives
			// None.
			switch ((EEquipItemType)data.GetTYPE())
			{
				case EEquipItemType.Ruby:
					return EEquipItemType.Weapon;

				case EEquipItemType.Sapphire:
					return EEquipItemType.Armor;

				case EEquipItemType.Topaz:
					return EEquipItemType.Accessory;				
			}

			return EEquipItemType.None;
		}
	}
}
