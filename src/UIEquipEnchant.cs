/*
 * Drives the equipment enchant screen. Up to four material slots are filled from a flat list of
 * bundled materials and unequipped items. selectedArray holds indices into materialList, with -1
 * for an empty slot. Selecting an entry decrements its bundleCount as a local reservation, and
 * removing it from a slot adds the count back. Each change refreshes the slot frames and gold cost
 * in RefreshMaterial, and the predicted exp in RefreshExp. OnClickEnchant sends the selected
 * materials as an id/count string, and OnCompleteEnchant drops exhausted entries and resets the
 * slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEquipEnchant : MonoBehaviour
{
	private const int MAX_MATERIAL_COUNT = 4;

	public UIItemEquip			uiEquip;
	public UICharacterDetailInfo	uiCharDetailInfo;
	public UIEquipEnchantResult uiEnchantResult;
	public XSUIDraggablePanelInventory	invenList;
	public UIItemDetailInfo		targetInfo;
	public UIItemFrame[]		materialFrame;
	public UISlider				sliderExp;
	public UISlider				sliderExpExpect;
	public UILabel				labelExp;
	public UILabel				labelEnchantCount;
	public UILabel				labelGold;
	public GameObject			btnEnchant;

	private List<InvenItem>		materialList = new List<InvenItem>();
	/// <summary>
	/// Slot i holds an index into materialList or -1. OnEnable creates it through ClearMaterial, so
	/// the slot helpers assume it is set.
	/// </summary>
	private int[]				selectedArray;

	/// <summary>
	/// Set by RefreshExp when the current selection would reach the maximum enchant;
	/// OnRefreshMaterialItem then locks the list.
	/// </summary>
	public bool					isExpectExpMax;
	private EquipItem			targetEquip;
	[HideInInspector]
	public EquipItem			originEquip;
	[HideInInspector]
	public EEnchantSuccessType successType;

	public uint targetEquipKey { get { return targetEquip.key; } }

	// 마테리얼이 꽉 차 있나?
	private bool enoughMaterial
	{
		get
		{
			// True only when all four slots are filled, which blocks further picks in
			// OnClickItemList.
			for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
			{
				if (selectedArray[i] == -1)
					return false;
			}

			return true;
		}
	}

	// 마테리얼이 존재하지 않는가?
	private bool isEmptyMaterial
	{
		get
		{
			for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
			{
				// Activates frames as it checks, but it returns at the first filled slot, so later
				// frames are not touched.
				materialFrame[i].gameObject.SetActive(true);
				if (selectedArray[i] != -1)
					return false;
			}

			return true;
		}
	}
		
	void OnEnable()
	{
		Messenger<EEnchantSuccessType>.AddListener
			("OnShowEquipEnchantResult", OnShowEquipEnchantResult);

		// RefreshEnchantInfo has to run before ClearMaterial, because ClearMaterial calls
		// RefreshMaterial, which reads targetEquip.
		RefreshEnchantInfo(Root.Instance.UserInfo.GetEquipItem(uiEquip.selectedEquipKey, uiCharDetailInfo.GetCharInfo().Key));
		ClearMaterial();
		RefreshExp();

		BuildMaterialList(true);

		Root.Instance.CommonUIManager.OnShowPackagePopup(EPackageShopPopupType.EquipmentEnchant);
	}

	void OnDisable()
	{
		Messenger<EEnchantSuccessType>.RemoveListener
			("OnShowEquipEnchantResult", OnShowEquipEnchantResult);
	}

	void RefreshEnchantInfo(EquipItem equip)
	{
		if (equip == null)
			return;

		targetEquip = equip;
		targetInfo.Setup(equip, false);

		// Equipment already at maximum enchant schedules a delayed switch of item UI state back to
		// Normal.
		if (equip.IsMaxEnchantCount)
		{
			StartCoroutine(DelayChangeUI());
		}
	}

	IEnumerator DelayChangeUI()
	{
		// Waits for the result effect's delay before broadcasting the state change.
		yield return new WaitForSeconds(uiEnchantResult.effectDelayTime);
		Messenger<UIItem.State>.Broadcast("OnChangeUIItemState", UIItem.State.Normal, MessengerMode.DONT_REQUIRE_LISTENER);
		yield return null;
	}
		 
	public void ClearMaterial()
	{
		// All four slots are emptied. Reserved bundle counts are not restored here.
		selectedArray = new int[MAX_MATERIAL_COUNT] { -1, -1, -1, -1 };

		RefreshMaterial();
	}

	void BuildMaterialList(bool recreate)
	{
		if (recreate)
		{
			materialList.Clear();

			// 고품질 재료부터 소모하도록 한다.
			List<InvenItem> equipment_potion_list = Root.Instance.UserInfo.GetMaterialItemListByType(EMaterialType.EquipmentPotion);
			// Equipment potions are sorted by grade, highest first, only while the tutorial is
			// incomplete. The comparator subtracts the left grade from the right.
			if (Root.Instance.UserInfo != null && !Root.Instance.UserInfo.isCompleteTutorial)
			{
				equipment_potion_list.Sort((InvenItem l, InvenItem r) => { return (int)r.GetGRADE() - (int)l.GetGRADE(); });
			}
			// Order in the list is potions, then equipment stones, then unequipped items. Each is
			// expanded through UIItemInventory.ToBundleList.
			equipment_potion_list.AddRange(Root.Instance.UserInfo.GetMaterialItemListByType(EMaterialType.Equipment));
			equipment_potion_list.AddRange(Root.Instance.UserInfo.GetDontEquipedItemList());

			// 각각 번들개수만큼 리스트에  넣어준다.
			foreach (InvenItem item in equipment_potion_list)
			{
				materialList.AddRange(UIItemInventory.ToBundleList(item));
			}
		}

		// With recreate false, the existing materialList is redrawn without reloading it from
		// UserInfo.
		invenList.BuildInventory(materialList.Count, OnRefreshMaterialItem, this.gameObject);
	}

	void RefreshMaterial()
	{
		int enchantPrice = 0;
		int selectedCount = 0;

		if (!targetEquip.IsMaxEnchantCount)
		{
			// Equipment at maximum enchant costs nothing. Example: priceOfEnchant 100 with three
			// filled slots shows 300. OnClickEnchant later parses this label as the required gold.
			enchantPrice = targetEquip.priceOfEnchant;
		}

		// 각 마테리얼 프레임 갱신
		for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			if (!materialFrame[i].gameObject.activeSelf)
			{
				materialFrame[i].gameObject.SetActive(true);
			}

			if (selectedArray[i] != -1)
			{
				materialList[selectedArray[i]].SetUI(materialFrame[i]);
				selectedCount++;
			}
			else
			{
				materialFrame[i].Reset(UIItemFrame.EStateCurrent.Normal);
			}
		}

		int totalPrice = enchantPrice * selectedCount;
		labelGold.text = totalPrice.ToString();
	}
		
	void OnRefreshMaterialItem(XSUIDraggablePanelInventory.Line line)
	{
		for (int idx = 0; idx < line.go.Length; ++idx)
		{
			int realIndex = line.idx * line.go.Length + idx;

			// 만약 인벤토리에 있는 실제 아이템 개수보다 생성된 아이템 개수가 크면 비활성화시킨다.
			if (realIndex < materialList.Count)
			{
				line.go[idx].SetActive(true);

				var item = materialList[realIndex];
				item.idx = realIndex;

				// The cell is named with its list index; OnClickItemList parses the parent's name
				// back into the index.
				line.go[idx].name = realIndex.ToString();
				
				BoxCollider[] boxCol = line.go[idx].GetComponentsInChildren<BoxCollider>(true);

				EquipItem eitem = Root.Instance.UserInfo.GetEquipItem(uiEquip.selectedEquipKey, uiCharDetailInfo.GetCharInfo().Key);
				// A cell cannot be picked when its stack is used up, all slots are full, the
				// equipment is at maximum enchant, or the selection already predicts maximum exp.
				// Its icon is locked to match.
				boxCol[0].enabled = !(item.bundleCount <= 0 ||		// dragable 검사
										enoughMaterial || 
										eitem.IsMaxEnchantCount ||
										isExpectExpMax);

				UIItemFrame[] itemIcons = line.go[idx].GetComponentsInChildren<UIItemFrame>(true);
				item.SetUI(itemIcons[0]);
				itemIcons[0].Lock(!boxCol[0].enabled);
			}
			else
			{
				line.go[idx].SetActive(false);
			}
		}
	}

	public void RefreshExp()
	{
		EquipItem equip = null;
		if (Root.Instance.UserInfo != null && uiEquip != null && uiCharDetailInfo != null && uiCharDetailInfo.GetCharInfo() != null)
		{
			equip = Root.Instance.UserInfo.GetEquipItem(uiEquip.selectedEquipKey, uiCharDetailInfo.GetCharInfo().Key);
		}

		if (equip != null)
		{
			if (sliderExp != null)
			{
				sliderExp.sliderValue = equip.currentExpRatio;
			}

			// 현재 총 경험치    + 선택한 재료의 경험치량
			ArrayList equipmentExpByLevel = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("etc", "equipmentExpByLevel");
			ArrayList materialExpByLevel = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("etc", "materialExpByLevel");
			ArrayList equipmentPotionExpByGrade = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("etc", "equipmentPotionExpByGrade");

			// The predicted exp starts from the equipment's current enchant exp. Each selected
			// slot then adds its share from the server tables.
			int totalExp = equip.EnchantExp;

			if(selectedArray != null)
			{
				for (int i = 0; i < selectedArray.Length; i++)
				{
					if (selectedArray[i] != -1)
					{
						var selectItem = materialList[selectedArray[i]];
						if (selectItem is MaterialItem)
						{
							MaterialItem materialItem = selectItem as MaterialItem;
							switch ((EMaterialType)materialItem.data.GetTYPE())
							{
								case EMaterialType.Equipment:
									{
										// An equipment stone adds the level entry times its grade.
										// Example: a table value of 50 at its level and grade 3
										// gives 150.
										totalExp += int.Parse(materialExpByLevel[materialItem.data.GetLEVEL()].ToString()) * (int)materialItem.data.GetGRADE();
										break;

									}

								case EMaterialType.EquipmentPotion:
									{
										// A potion adds the table entry for its grade regardless
										// of level.
										totalExp += int.Parse(equipmentPotionExpByGrade[(int)materialItem.data.GetGRADE()].ToString());
										break;
									}
							}
						}
						else if (selectItem is EquipItem)
						{
							EquipItem addEquip = selectItem as EquipItem;
							// An equipment item used as material adds the equipment level entry
							// times its grade.
							int AddEquipItemLevelExp = int.Parse(equipmentExpByLevel[addEquip.data.GetLEVEL()].ToString());
							int addEquipItemGrade = (int)addEquip.data.GetGRADE();
							totalExp += AddEquipItemLevelExp * addEquipItemGrade;
						}
						else
						{
							Debug.LogError("[UIEquipEnchant] this material is equipment!!");
						}
					}
				}
			}
			
			// When the prediction passes the current enchant count, the current-exp slider is
			// reset to 0 so only the expected bar shows progress.
			if (EquipItem.s_enchant(equip.data.GetLEVEL(), totalExp) > equip.EnchantCount && sliderExp != null)
			{
				sliderExp.sliderValue = 0;
			}

			if (EquipItem.s_isMaxEnchant(equip.data.GetLEVEL(), totalExp))
			{
				sliderExpExpect.sliderValue = 1;
				labelExp.text = "100%";
			}
			else
			{
				sliderExpExpect.sliderValue = EquipItem.s_expRatio(equip.data.GetLEVEL(), totalExp);
				labelExp.text = EquipItem.s_expRatioString(equip.data.GetLEVEL(), totalExp);
			}

			if (EquipItem.s_isMaxEnchant(equip.data.GetLEVEL(), totalExp))
			{
				isExpectExpMax = true;
			}
			else
			{
				isExpectExpMax = false;
			}

			if (labelEnchantCount != null)
			{
				labelEnchantCount.text = EquipItem.s_enchantString(equip.data.GetLEVEL(), totalExp);
			}
		}
	}


	private void OnMessageBoxCallback_MaxEnchant(int buttonIndex, string data)
	{
		// Ignores the button and data and only returns item UI to the Normal state.
		Messenger<UIItem.State>.Broadcast("OnChangeUIItemState", UIItem.State.Normal, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void OnCompleteEnchant()
	{
		List<InvenItem> zeroList = new List<InvenItem>();

		// 0개 남은 놈을 분류한다.
		for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			// One item can sit in several slots, so Contains keeps each exhausted item in the list
			// once.
			if (selectedArray[i] != -1)
			{
				var item = materialList[selectedArray[i]];
				if (item.bundleCount <= 0 && !zeroList.Contains(item))
					zeroList.Add(item);
			}
		}

		// 0개 남은 놈을 리스트에서 제거한다
		for (int i = 0; i < zeroList.Count; ++i)
			materialList.Remove(zeroList[i]);
		
		// This runs before ClearMaterial, while selectedArray still holds the slots used by the
		// enchant.
		for (int i = 0; i < GetMaterialCount(); ++i)
		{
			materialFrame[i].gameObject.SetActive(true);
		}

		// Clearing the slots must come after exhausted items are removed, because the removal
		// reads selectedArray. The reserved decrements of the remaining items are kept.
		ClearMaterial();

		RefreshEnchantInfo(Root.Instance.UserInfo.GetEquipItem(uiEquip.selectedEquipKey, uiCharDetailInfo.GetCharInfo().Key));

		int equipSlotNo = uiCharDetailInfo.GetCharInfo().GetEquipItemByKey(uiEquip.selectedEquipKey).SlotNo;

		uiCharDetailInfo.RefreshSelectedItemSlot(equipSlotNo);

		// recreate false keeps the already-decremented counts instead of reloading them.
		BuildMaterialList(false);

		if (Root.Instance.UserInfo != null)
		{
			uiEquip.uiInven.selectedItem = null;

			if (uiEquip.uiInven.charDetailInfo != null &&
				uiEquip.uiInven.charDetailInfo.uiItemEquip != null &&
				uiEquip.uiInven.charDetailInfo.uiItemEquip.invenInfo != null &&
				uiEquip.uiInven.charDetailInfo.uiItemEquip.invenInfo.selectState != null
				)
			{
				uiEquip.uiInven.charDetailInfo.uiItemEquip.invenInfo.selectState.SetActive("SelectOff");
			}
		}
	}

	void OnShowEquipEnchantResult(EEnchantSuccessType type)
	{
		successType = type;
		uiEnchantResult.ResultShow();
	}
		
	private void RangeMaterial()
	{
		// A single pass moves each filled slot into an empty slot just before it. Example: [5, -1,
		// 7, 8] becomes [5, 7, -1, 8], then [5, 7, 8, -1]. One pass is enough because
		// OnClickMaterial clears only one slot at a time.
		for (int i = 0; i < 3; ++i)
		{
			if (selectedArray[i] == -1 &&
				selectedArray[i + 1] != -1)
			{
				selectedArray[i] = selectedArray[i + 1];
				selectedArray[i + 1] = -1;
			}
		}
	}

	public int GetMaterialCount()
	{
		int count = 0;
		for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			if (selectedArray[i] != -1)
				count++;
		}

		return count;
	}

	#region UI_BIND_CALLBACK
	private void OnClickEnchant(GameObject go)
	{
		if (isEmptyMaterial)
		{
			MessageBoxHelper.ShowMessageBox_OneButton(Localization.Localize("ALERT")
				, Localization.Localize("MSG_ENCHANT_ONEMORE_MATERIAL")
				, Localization.Localize("CONFIRM"));


			return;
		}
		else if(Root.Instance.UserInfo.Gold < int.Parse(labelGold.text))
		{
			MessageBoxHelper.ShowMessageBox_OneButton(Localization.Localize("ALERT")
				, Localization.Localize("ERROR_GAME_NOTENOUGH_GOLD")
				, Localization.Localize("CONFIRM"));			

			return;
        }

		Hashtable hashForSend = new Hashtable();

		for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			if (selectedArray[i] == -1)
				continue;

			var item = materialList[selectedArray[i]];

			// Slots are counted by item id, so different items that share an id are merged.
			// Example: two of id 101 and one of 205 give "101,2;205,1", in Hashtable enumeration
			// order.
			if (hashForSend.ContainsKey(item.id.ToString()))
			{
				hashForSend[item.id.ToString()] = ((int)hashForSend[item.id.ToString()]) + 1;
			}
			else
			{
				hashForSend.Add(item.id.ToString(), 1);
			}
		}

		string materialsIDAndCount = string.Empty;
		foreach (var item in hashForSend)
		{
			if (materialsIDAndCount != string.Empty)
				materialsIDAndCount += ";";

			materialsIDAndCount = materialsIDAndCount + ((DictionaryEntry)item).Key + ","
										+ ((DictionaryEntry)item).Value;
		}

		EquipItem equip = Root.Instance.UserInfo.GetEquipItem(uiEquip.selectedEquipKey, uiCharDetailInfo.GetCharInfo().Key);
		// A copy of the equipment is kept before enchanting so its pre-enchant state stays
		// available after the request.
		originEquip = new EquipItem(equip);
		equip.Enchant(materialsIDAndCount);
	}

	private void OnClickMaterial(GameObject go)
	{
		for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			// The clicked frame is found by GameObject name; empty frames are ignored.
			if (materialFrame[i].gameObject.name == go.name
				&& selectedArray[i] != -1)
			{
				var equipFrame = materialList[selectedArray[i]];

				// Adds back the count reserved when the item was picked. The slots are then
				// compacted and the cost and exp are recomputed.
				equipFrame.bundleCount += 1;

				selectedArray[i] = -1;

				RangeMaterial();
				RefreshMaterial();
				RefreshExp();
				invenList.callRegisteredFuntion();

				break;
			}
		}
	}

	private void OnClickItemList(GameObject go)
	{
		// Stops when all slots are full, so the decrement below always finds a free slot.
		if (enoughMaterial)
			return;
		
		int index = 0;

		if (!int.TryParse(go.transform.parent.name, out index))
			return;

		var item = materialList[index];

		// The existing comment says equipment uses -1; an empty or unavailable entry cannot be
		// picked.
		if (item.bundleCount <= 0)	// Equip Item이면 -1로 되어 있다.
			return;

		item.bundleCount -= 1;

		for (int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			// The item goes into the first empty slot, and the same index may fill several slots
			// while its count lasts.
			if (selectedArray[i] == -1)
			{
				selectedArray[i] = index;
				RefreshMaterial();
				RefreshExp();
				invenList.callRegisteredFuntion();
				break;
			}
		}
	}
	#endregion
}
