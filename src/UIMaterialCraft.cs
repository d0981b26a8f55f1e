/*
 * Refresh redraws the window from targetID and the user's material counts, and locks the craft
 * button unless isAvailableCraft allows it. It runs on enable and on each RefreshMaterialCraft or
 * OnCompleteMaterialCraft broadcast. The source it picks is what OnClickCraft upgrades.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Crafts the material targetID from materialUpgradeNeedCount of the material one step below it
/// (ItemService.upgradeMaterial through MaterialItem.Uprade); callbackFinishCraft is told after each
/// craft.
/// </summary>
public class UIMaterialCraft : UIManager
{
	public delegate void CallbackFinishCraft();

	/// <summary>
	/// Starts as an empty delegate, so it holds a target unless null is assigned.
	/// </summary>
	public static CallbackFinishCraft callbackFinishCraft = delegate { };

	public uint targetID;
	public UIItemFrame targetFrame;
	public UIItemFrame materialFrame;
	public UILabel labelMaterialCount;
	public UILabel labelGold;
	public GameObject btnCraft;

	DataMaterial source;

	void OnEnable()
	{
		Messenger.AddListener("OnCompleteMaterialCraft", OnCompleteMaterialCraft);
		Messenger.AddListener("RefreshMaterialCraft", Refresh);
		Refresh();
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnCompleteMaterialCraft", OnCompleteMaterialCraft);
		Messenger.RemoveListener("RefreshMaterialCraft", Refresh);
	}

	void Refresh()
	{
		DataMaterial target = DataMaterial.GetByID(targetID);
		if (target == null)
		{
			Debug.LogError("UIMaterialCraft::Refresh() not a material " + targetID);
			return;
		}

		targetFrame.Setup(target, GetCount(targetID), UIItemFrame.EStateCurrent.Normal, false);

		List<DataMaterial> sources = MaterialItem.find_craft_materials(target);
		// Only the first craft material is used; if there is none, source stays null and the
		// material side is blank.
		source = (sources.Count > 0) ? sources[0] : null;
		if (source == null)
		{
			materialFrame.Reset(UIItemFrame.EStateCurrent.Empty);
			labelMaterialCount.text = string.Empty;
			labelGold.text = string.Empty;
		}
		else
		{
			int count = GetCount(source.GetID());
			materialFrame.Setup(source, count, UIItemFrame.EStateCurrent.Normal, false);
			// For example, 7 owned with a need count of 10 shows "7/10".
			labelMaterialCount.text = count + "/" + NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "materialUpgradeNeedCount");
			// A throwaway MaterialItem with key 0 and count 0 is built just to read priceOfUpgrade
			// for the source id.
			labelGold.text = new MaterialItem(0, source.GetID(), 0).priceOfUpgrade.ToString();
		}
		UIManager.Lock(btnCraft, !MaterialItem.isAvailableCraft(target));
	}

	int GetCount(uint id)
	{
		MaterialItem item = Root.Instance.UserInfo.GetMaterialItemByID(id);
		return (item != null) ? item.bundleCount : 0;
	}

	void OnCompleteMaterialCraft()
	{
		Refresh();
		if (callbackFinishCraft != null)
		{
			callbackFinishCraft();
		}
	}

	void OnClickCraft(GameObject go)
	{
		// Availability is checked again because counts may have changed since the last Refresh.
		if (source != null && MaterialItem.isAvailableCraft(DataMaterial.GetByID(targetID)))
		{
			Root.Instance.UserInfo.GetMaterialItemByID(source.GetID()).Uprade();
		}
	}

	void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
