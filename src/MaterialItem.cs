/*
 * Wraps a stackable material (key, table id, bundle count) for the inventory and runs its server
 * actions. Table lookups go through DataMaterial by id on every access. Upgrade, consume and sell
 * each send an ItemService call. Their callbacks apply the server's counts and gold to UserInfo,
 * adjust the local bundleCount, and broadcast UI refresh messages. Consume and sell store their
 * argument in a field before the call so the callback can use it. The static helpers walk the
 * upgrade chain to find which material upgrades into a given one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialItem : InvenItem
{
	/// <summary>
	/// Set by Consume before the request; the consume callback reads it to find the character whose
	/// exp is updated.
	/// </summary>
	private uint targetConsumeCharacterKey;
	/// <summary>
	/// Set by Sell(count) before the request; the sell callback subtracts it from bundleCount.
	/// </summary>
	private int sellCount;

	public MaterialItem(uint _key, uint _id, int _bundleCount)
	{
		key = _key;
		id = _id;
		bundleCount = _bundleCount;
	}

	public DataMaterial data
	{
		get { return DataMaterial.GetByID(id); }
	}

	public override uint id
	{
		get { return base.id; }
		protected set { base.id = value; }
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

	/// <summary>
	/// 자기 자신까지 포함시킨다! 마지막 요소는 DataMaterial data이다.
	/// </summary>
	public static List<DataMaterial> find_previous_step_materials(DataMaterial data)
	{
		// Scans every material whose upgrade target is data. For each one it first appends that
		// material's own predecessors recursively, then the material itself, so earlier steps come
		// first. Example: A upgrades to B and B to C; calling with C gives [A, B]. data itself is
		// not added.
		List<DataMaterial> list = new List<DataMaterial>();
		foreach (DataMaterial i in DataMaterial.GetDicDataMaterial().Values)
		{
			var udataMaterial = i.GetUPGRADE_ITEM_ID();
			if (udataMaterial != null && udataMaterial.GetID() == data.GetID())
			{
				list.AddRange(find_previous_step_materials(i));
				list.Add(i);
			}
		}

		return list;
	}

	public static List<uint> find_previous_step_materials_id(uint id)
	{
		List<uint> list = new List<uint>();
		foreach (DataMaterial i in DataMaterial.GetDicDataMaterial().Values)
		{
			var udataMaterial = i.GetUPGRADE_ITEM_ID();
			if (udataMaterial != null && udataMaterial.GetID() == id)
			{
				list.AddRange(find_previous_step_materials_id(i.GetID()));
				list.Add(i.GetID());
			}
		}

		return list;
	}

	/// <summary>
	/// 끝에서 두번째 요소는 DataMaterial data이다.
	/// </summary>
	public static List<DataMaterial> find_craft_materials(DataMaterial data)
	{
		List<DataMaterial> list = find_previous_step_materials(data);

		if (list.Count > 0)
		{
			list.Reverse();
			// When the list holds one element, RemoveRange(0, 0) keeps it. Otherwise everything
			// after index 0 is dropped. Example: [A, B] reversed is [B, A]; RemoveRange(1, 1)
			// leaves [B]. The result is empty or holds the material that upgrades directly into
			// data, which was the last one appended.
			list.RemoveRange(list.Count <= 1 ? 0 : 1, list.Count - 1);
		}

		return list;
	}

	public static List<uint> find_craft_materials_id(uint id)
	{
		List<uint> list = find_previous_step_materials_id(id);

		if (list.Count > 0)
		{
			list.Reverse();
			list.RemoveRange(list.Count <= 1 ? 0 : 1, list.Count - 1);
		}

		return list;
	}

	/// <summary>
	/// 최대 레벨보다 낮은 재료들로 제작하기 바로 전단계의 재료를 만들 수 있는가?
	/// </summary>
	public static bool isAvailableCraft(DataMaterial data)
	{
		// At most one entry comes back, so the loop checks a single predecessor and the later
		// division leaves its price unchanged.
		List<DataMaterial> targetList = find_craft_materials(data);

		if (targetList.Count <= 0)
			return false;
			
		int upgradeMaterialNeedCount = NetworkManager.Instance.ServerProperty
			.GameExtraInfos<int>("etc", "materialUpgradeNeedCount");

		int totalPrice = 0;
		for (int i = 0; i < targetList.Count; ++i)
		{
			var material = Root.Instance.UserInfo.GetMaterialItemByID(targetList[i].GetID());

			if (null == material)
				return false;
			// The owned stack must reach the server-configured materialUpgradeNeedCount.
			if (material.bundleCount < upgradeMaterialNeedCount)
				return false;

			totalPrice += material.priceOfUpgrade;
		}

		totalPrice /= targetList.Count;

		if (Root.Instance.UserInfo.Gold < totalPrice)
			return false;

		return true;
	}

	public static bool isCraftable(DataMaterial data)
	{
		if (null == data)
			return false;

		// True when at least one material upgrades directly into data.
		return find_craft_materials(data).Count > 0;
	}
	
	public override UIItemInventory.Tab inventoryTab
	{
		get
		{
			// Equipment stones and equipment potions go to the Enchant tab; all other material
			// types go to Consume.
			return data.GetTYPE() == (uint)EMaterialType.Equipment ||
				data.GetTYPE() == (uint)EMaterialType.EquipmentPotion ?
				UIItemInventory.Tab.Enchant : UIItemInventory.Tab.Consume;
		}
	}

	public override bool isConsumable
	{
		get { return GetTYPE() == (uint)EMaterialType.EquipmentPotion ||
			GetTYPE() == (uint)EMaterialType.CharacterPotion; }
	}

	public override bool isMaterial
	{
		get { return true; }
	}

	public override int priceOfSale
	{
		get { return GameHelper.GetSellItemPrice(id, EGoodsType.Gold);}
	}

	public override int priceOfEnchant
	{
		get { return 0; }
	}

	public override int priceOfUpgrade
	{
		get
		{
			// Types other than Equipment and Skill cost 0.
			int price = 0;

			// 장비 강화석
			if (data.GetTYPE() == (uint)EMaterialType.Equipment)
			{
				// The equipment price table is looked up by level, then indexed by grade. The
				// skill table is indexed by grade only.
				ArrayList gameExtraInfos = NetworkManager.Instance.ServerProperty.GameExtraInfos
					<ArrayList>("prices", "upgradeMaterial", "equipment", data.GetLEVEL().ToString());

				price = int.Parse(gameExtraInfos[(int)data.GetGRADE()].ToString());
			}
			// 스킬 강화석
			else if (data.GetTYPE() == (uint)EMaterialType.Skill)
			{
				ArrayList gameExtraInfos = NetworkManager.Instance.ServerProperty.GameExtraInfos
					<ArrayList>("prices", "upgradeMaterial", "skill");

				price = int.Parse(gameExtraInfos[(int)data.GetGRADE()].ToString());
			}

			return price;
		}
	}

	public override bool equalTo(InvenItem other)
	{
		if (other == null)
			return false;

		if (!(other is MaterialItem))
			return false;

		// Only other MaterialItems can match, and matching is by inventory idx, not by key or id.
		return (this.idx == other.idx);
	}

	void OnNetworkCallback_UpgradeMaterial(Hashtable result)
	{
		// 제작에 사용된 재료(upgrade될 재료 포함)의 개수를 다시 세팅한다.
		string[] materialList = result["resultMaterials"].ToString().Split(new char[] { ';' });
		foreach (string loadMaterial in materialList)
		{
			string[] split = loadMaterial.Split(new char[] { ',' });
			if (split.Length > 0)
			{
				uint loadMaterialKey = 0;
				if (uint.TryParse(split[0], out loadMaterialKey))
				{
					int resultCount = 0;

					if (int.TryParse(split[1], out resultCount))
						Root.Instance.UserInfo.UpsertItem(0, loadMaterialKey, resultCount);
				}
			}
		}

		uint upgradeItemKey = uint.Parse(result["upgradeItemKey"].ToString());
		uint upgradeItemID = uint.Parse(result["upgradeItemID"].ToString());
		
		// The upgraded material's new count is taken as its local stack plus one, or 1 when it is
		// not owned yet.
		MaterialItem targetMaterial = Root.Instance.UserInfo.GetMaterialItemByID(upgradeItemID);
		int count = 0;

		if (targetMaterial != null)
			count = targetMaterial.bundleCount;

		Root.Instance.UserInfo.UpsertItem(upgradeItemKey, upgradeItemID, count + 1);

		Root.Instance.UserInfo.SetGold((int)(long)result["gold"]);

		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnCompleteMaterialCraft", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public override void Uprade()
	{
		NetworkManager.Instance.Call(OnNetworkCallback_UpgradeMaterial, "ItemService.upgradeMaterial", id);
	}

	void OnNetworkCallback_ConsumeMaterial(Hashtable result)
	{
		int remainCount = (int)(long)result["remainCount"];

		// The server's remainCount is stored first. The local bundleCount is then decremented
		// separately and compared with what the inventory window shows.
		Root.Instance.UserInfo.UpsertMaterialItem(key, id, remainCount); 

		bundleCount -= 1;

		// If the character detail window is absent, localCount stays equal to remainCount and the
		// check passes.
		int localCount = remainCount;
		UICharacterDetailInfo uiCharDetailInfo = UIWindowManager.Instance.GetUIWindowComponent<UICharacterDetailInfo>("CharacterDetailInfo");
		if (uiCharDetailInfo != null)
		{
			localCount = uiCharDetailInfo.uiInventory.GetItemCount(inventoryTab, key);
		}		

		// On a match, an emptied stack is removed from the inventory tab and a non-empty one only
		// triggers a refresh. On a mismatch, the error is logged and the whole tab is rebuilt.
		if (remainCount == localCount)
		{
			if (bundleCount <= 0)
			{
				Messenger<UIItemInventory.Tab, int>.Broadcast
					("OnRemoveInvenItem", inventoryTab, idx, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				Messenger.Broadcast("OnRefreshInventory", MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		else
		{
			Debug.LogError("[ItemInventory] Invalid Consume Count!" +
				"   server count : " + remainCount + "   local count : " + localCount);

			Messenger<UIItemInventory.Tab, bool>.Broadcast
				("OnBuildInventory", inventoryTab, true, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		CharInfo target = Root.Instance.UserInfo.GetCharInfoByKey(targetConsumeCharacterKey);
		target.Exp = int.Parse(result["exp"].ToString());

		Messenger<MaterialItem>.Broadcast("OnCompleteConsume", this, MessengerMode.DONT_REQUIRE_LISTENER);

		// When the server reports isMaster as 1, the character is marked master, the reward popup
		// is queued and the mission popup is raised.
		int isMaster = (int)((long)result["isMaster"]);
		if (isMaster == 1)
		{
			Root.Instance.UserInfo.SetCharacterMaster(target.ID);

			CompletionHelper.AddCompletionPopup(Localization.instance.Get("UI_LABEL_CHARACTER_MASTER_SYSTEM_REWARD_TITLE"),
						EGoodsType.Cash, "10", "1", Localization.instance.Get("UI_LABEL_CHARACTER_MASTER_SYSTEM_REWARD_DESC"));
			UIMissionPopup.TurnUp();
		}

		if (!Root.Instance.UserInfo.isCompleteTutorial)
		{
			Messenger<float, string>.Broadcast("OnMoveNextStepDelay", 0.1f, "CompleteConsume", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	public override void Consume(uint characterKey)
	{
		// Nothing is sent for an empty stack. The character key is stored before the call because
		// the callback needs it.
		if (bundleCount > 0)
		{
			targetConsumeCharacterKey = characterKey;
			NetworkManager.Instance.Call(OnNetworkCallback_ConsumeMaterial,
				"ItemService.useCharacterPotion", characterKey, id);
		}
	}

	public override void Sell()
	{
		// Only opens the sell dialog; Sell(int) performs the actual sale.
		Messenger<MaterialItem>.Broadcast("OnShowMaterialSell", this, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnNetworkCallback_SellMaterial(Hashtable result)
	{
		Root.Instance.UserInfo.UpsertMaterialItem(key, id, (int)(long)result["count"]);

		// Selling the whole stack rebuilds the tab. The selection is then cleared if the server
		// count is 0, or else re-selected by key.
		bundleCount -= sellCount;

		if (bundleCount <= 0)
		{
			Messenger<UIItemInventory.Tab, bool>.Broadcast
				("OnBuildInventory", inventoryTab, true, MessengerMode.DONT_REQUIRE_LISTENER);

			if ((int)(long)result["count"] <= 0)
			{
				Messenger<InvenItem>.Broadcast
                    ("OnSelectInvenItem", null, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				Messenger<UIItemInventory.Tab, uint>.Broadcast
					("OnSelectInvenItemByKey", inventoryTab, key, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		else
		{
			Messenger.Broadcast("OnRefreshInventory", MessengerMode.DONT_REQUIRE_LISTENER);
		}

		Root.Instance.UserInfo.SetGold((int)(long)result["gold"]);
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnResetMaterialDetailInfo", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshSkill", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshAllItemSlot", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public override void Sell(int count)
	{
		// Non-positive counts are ignored without a request.
		if (count <= 0)
			return;

		sellCount = count;
		NetworkManager.Instance.Call(OnNetworkCallback_SellMaterial, 
			"ItemService.sellMaterial", id, sellCount);
	}

	public override void SetUI(UIItemFrame ui)
	{
		ui.Setup(this, UIItemFrame.EStateCurrent.Normal, false);
	}

	public override void SetUI(UIItemDetailInfo ui)
	{
		ui.Setup(data, false);
	}
}
