using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewards of an instant clear: the exp, the gold and one entry per character or item gained
/// (listReward items, each an XSUIState with a "Character" and an "Item" child).
/// </summary>
public class UIInstantDropInfo : UIManager
{
	/// <summary>
	/// What one clear gave.
	/// </summary>
	public class InstantDropInfoItem
	{
		public List<CharInfo> listCharInfos = new List<CharInfo>();
		public List<EquipItem> listEquipItems = new List<EquipItem>();
		public List<MaterialItem> listMaterialItems = new List<MaterialItem>();
		public int gold;
	}

	public List<InstantDropInfoItem> listInstantDropInfoItem = new List<InstantDropInfoItem>();
	public List<InstantDropInfoItem> listExtraInstantDropInfoItem = new List<InstantDropInfoItem>();
	public int gainExp;

	public UILabel labelExp;
	public UILabel labelGold;
	public XSUIList listReward;

	void OnEnable()
	{
		int gold = 0;
		listReward.ClearItems();
		List<InstantDropInfoItem> drops = new List<InstantDropInfoItem>(listInstantDropInfoItem);
		drops.AddRange(listExtraInstantDropInfoItem);
		foreach (InstantDropInfoItem drop in drops)
		{
			gold += drop.gold;
			foreach (CharInfo charInfo in drop.listCharInfos)
			{
				UIManagerHelper.SetCharacterFrameLow(AddReward("Character"), charInfo, true);
			}
			foreach (EquipItem item in drop.listEquipItems)
			{
				UIManagerHelper.SetItemFrame(AddReward("Item"), item.id, item.bundleCount, true);
			}
			foreach (MaterialItem item in drop.listMaterialItems)
			{
				UIManagerHelper.SetItemFrame(AddReward("Item"), item.id, item.bundleCount, true);
			}
		}
		listReward.OnReposition();

		labelExp.text = gainExp.ToString();
		labelGold.text = gold.ToString();
	}

	GameObject AddReward(string type)
	{
		GameObject item = listReward.AddItem(listReward.GetItemCount().ToString(), gameObject);
		return item.GetComponent<XSUIState>().SetActive(type);
	}

	void OnClickConfirm(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
