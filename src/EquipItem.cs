using System.Collections;

/// <summary>
/// 장비 데이터에 대한 인벤토리 Item. 캐릭터의 장비 슬롯에 Equip 가능하다.
/// </summary>
public class EquipItem : InvenItem
{
	/// <summary>
	/// The character wearing it; 0 while it lies in the inventory.
	/// </summary>
	public uint characterKey;
	public int SlotNo;
	public int EnchantExp;
	/// <summary>
	/// The jewels in its three sockets; null for an empty one.
	/// </summary>
	public JewelItem[] jewels = new JewelItem[3];

	public EquipItem()
	{
	}

	public EquipItem(uint key, uint id, int count)
	{
		this.key = key;
		this.id = id;
		bundleCount = count;
	}

	public EquipItem(EquipItem other)
		: this(other.key, other.id, other.bundleCount)
	{
		characterKey = other.characterKey;
		SlotNo = other.SlotNo;
		EnchantExp = other.EnchantExp;
	}

	/// <summary>
	/// One row of ItemService.getMyItems' equipItems; every value is a string ("jewels": the jewel id
	/// in each socket, 0 for none).
	/// </summary>
	public EquipItem(Hashtable row)
		: this(uint.Parse(row["equipItemKey"].ToString()), uint.Parse(row["equipItemID"].ToString()), row["count"] == null ? 1 : int.Parse(row["count"].ToString()))
	{
		characterKey = uint.Parse(row["characterKey"].ToString());
		SlotNo = int.Parse(row["slotNo"].ToString());
		EnchantExp = int.Parse(row["enchantExp"].ToString());
		string[] jewelIDs = row["jewels"].ToString().Split(',');
		for (int i = 0; i < jewelIDs.Length; i++)
		{
			if (jewelIDs[i] != "0")
				jewels[i] = new JewelItem(uint.Parse(jewelIDs[i]), this, i);
		}
	}

	public DataEquipment data
	{
		get { return DataEquipment.GetByID(id); }
	}

	public int EnchantCount
	{
		get { return s_enchant(data.GetLEVEL(), EnchantExp); }
	}

	public bool IsMaxEnchantCount
	{
		get { return s_isMaxEnchant(data.GetLEVEL(), EnchantExp); }
	}

	public bool IsMaxUpgradeCount
	{
		get { return data.GetUPGRADE_ITEM_ID() == null; }
	}

	public float currentExpRatio
	{
		get { return s_expRatio(data.GetLEVEL(), EnchantExp); }
	}

	/// <summary>
	/// The total exp each enchant step needs, for equipment of that level; its length is the most
	/// enchants the level allows.
	/// </summary>
	static ArrayList s_enchantExps(int level)
	{
		return NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("etc", "equipmentEnchantExp", level.ToString());
	}

	public static int s_enchant(int level, int exp)
	{
		ArrayList exps = s_enchantExps(level);
		int count = 0;
		while (count < exps.Count && exp >= int.Parse(exps[count].ToString()))
		{
			++count;
		}
		return count;
	}

	public static bool s_isMaxEnchant(int level, int exp)
	{
		return s_enchant(level, exp) >= s_enchantExps(level).Count;
	}

	/// <summary>
	/// The share of the current step already gained: with steps 100 and 300, exp 150 gives 0.25.
	/// </summary>
	public static float s_expRatio(int level, int exp)
	{
		if (s_isMaxEnchant(level, exp))
			return 1f;

		ArrayList exps = s_enchantExps(level);
		int count = s_enchant(level, exp);
		int min = count == 0 ? 0 : int.Parse(exps[count - 1].ToString());
		int max = int.Parse(exps[count].ToString());
		return (float)(exp - min) / (float)(max - min);
	}

	public static string s_expRatioString(int level, int exp)
	{
		return (int)(s_expRatio(level, exp) * 100f) + "%";
	}

	public static string s_enchantString(int level, int exp)
	{
		return "+" + s_enchant(level, exp);
	}

	public override uint GetGRADE()
	{
		return data.GetGRADE();
	}

	public override uint GetTYPE()
	{
		return data.GetTYPE();
	}

	public override int GetLEVEL()
	{
		return data.GetLEVEL();
	}

	public override string GetNAME()
	{
		return data.GetNAME();
	}

	public override UIItemInventory.Tab inventoryTab
	{
		get { return UIItemInventory.Tab.Equipment; }
	}

	public override bool isEquipment
	{
		get { return true; }
	}

	/// <summary>
	/// Gold for each material put into one enchant, by the equipment's level.
	/// </summary>
	public override int priceOfEnchant
	{
		get { return GameHelper.GameExtraInfoFromArrayList<int>("prices", "enchantEquipment", data.GetLEVEL()); }
	}

	void OnNetworkCallback_Equip(Hashtable result)
	{
		// The server answers with the item that left the slot (0 when the slot was empty).
		characterKey = uint.Parse(result["characterKey"].ToString());
		EquipItem before = Root.Instance.UserInfo.GetEquipItem(uint.Parse(result["unEquipItemKey"].ToString()), characterKey);
		if (before != null)
		{
			before.characterKey = 0;
		}
		SlotNo = int.Parse(result["slotNo"].ToString());

		Messenger.Broadcast("OnRefreshAllItemSlot", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<UIItemInventory.Tab, bool>.Broadcast("OnBuildInventory", inventoryTab, true, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public override void Equip(uint characterKey, int slotIndex)
	{
		NetworkManager.Instance.Call(OnNetworkCallback_Equip, "ItemService.equipItem", key, characterKey, slotIndex);
	}

	void OnNetworkCallback_Enchant(Hashtable result)
	{
		// Each material used comes back with the count left; equipment used up is gone.
		ArrayList materials = (ArrayList)result["materials"];
		for (int i = 0; i < materials.Count; ++i)
		{
			Hashtable row = (Hashtable)materials[i];
			Root.Instance.UserInfo.UpsertItem(uint.Parse(row["itemKey"].ToString()), uint.Parse(row["itemID"].ToString()), int.Parse(row["count"].ToString()));
		}
		EnchantExp = (int)(long)result["enchantExp"];
		Root.Instance.UserInfo.SetGold((int)(long)result["gold"]);

		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<EEnchantSuccessType>.Broadcast("OnShowEquipEnchantResult", (EEnchantSuccessType)(long)result["successType"], MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// materialsIDAndCount is "id,count;id,count", the data ids of the materials and equipment used.
	/// </summary>
	public virtual void Enchant(string materialsIDAndCount)
	{
		NetworkManager.Instance.Call(OnNetworkCallback_Enchant, "ItemService.enchantEquipment", key, materialsIDAndCount);
	}

	void OnNetworkCallback_Upgrade(Hashtable result)
	{
		id = uint.Parse(result["equipItemID"].ToString());
		EnchantExp = 0;
		Root.Instance.UserInfo.SetGold((int)(long)result["gold"]);

		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshAllItemSlot", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public override void Uprade()
	{
		NetworkManager.Instance.Call(OnNetworkCallback_Upgrade, "ItemService.upgradeEquipment", key);
	}

	/// <summary>
	/// Crafting an equipment is its upgrade into the next one.
	/// </summary>
	public virtual void Craft()
	{
		Uprade();
	}

	public override void Sell()
	{
		Sell(1);
	}

	void OnNetworkCallback_Sell(Hashtable result)
	{
		Root.Instance.UserInfo.UpsertEquipItem(key, id, 0);
		Root.Instance.UserInfo.SetGold((int)(long)result["gold"]);

		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<UIItemInventory.Tab, bool>.Broadcast("OnBuildInventory", inventoryTab, true, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<InvenItem>.Broadcast("OnSelectInvenItem", null, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public override void Sell(int count)
	{
		NetworkManager.Instance.Call(OnNetworkCallback_Sell, "ItemService.sellEquipment", key);
	}

	public override void SetUI(UIItemFrame ui)
	{
		ui.Setup(this, UIItemFrame.EStateCurrent.Normal, false);
	}

	public override void SetUI(UIItemDetailInfo ui)
	{
		ui.Setup(this, false);
	}
}
