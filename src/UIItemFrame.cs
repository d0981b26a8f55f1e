using UnityEngine;

/// <summary>
/// The icon of one equipment or material: icon, grade frame, count or enchant, and the slot state
/// (the "SlotState" children Normal, Upgradable, Empty, Locked). With showInfo, holding it down
/// shows the item's simple info.
/// </summary>
public class UIItemFrame : MonoBehaviour
{
	public enum EStateCurrent
	{
		Normal,
		Upgradable,
		Empty,
		Locked,
	}

	uint id;
	bool showInfo;

	/// <summary>
	/// An equipment or material by data id; count 0 hides the count.
	/// </summary>
	public void Setup(uint id, int count = 0, EStateCurrent state = EStateCurrent.Normal, bool showInfo = false)
	{
		if (GameHelper.GetGoodsTypeByID(id) == EGoodsType.Equipment)
		{
			Setup(DataEquipment.GetByID(id), count, state, showInfo);
		}
		else
		{
			Setup(DataMaterial.GetByID(id), count, state, showInfo);
		}
	}

	public void Setup(DataEquipment data, int count, EStateCurrent state, bool showInfo)
	{
		if (data == null)
		{
			Reset(EStateCurrent.Empty);
			return;
		}
		Show(data.GetID(), data.GetICON(), data.GetGRADE(), count, 0, state, showInfo);
	}

	public void Setup(DataMaterial data, int count, EStateCurrent state, bool showInfo)
	{
		if (data == null)
		{
			Reset(EStateCurrent.Empty);
			return;
		}
		Show(data.GetID(), data.GetICON(), data.GetGRADE(), count, 0, state, showInfo);
	}

	/// <summary>
	/// An item of the inventory: equipment shows its enchant, a material its count.
	/// </summary>
	public void Setup(InvenItem item, EStateCurrent state, bool showInfo)
	{
		EquipItem equip = item as EquipItem;
		if (equip != null)
		{
			Show(equip.id, equip.data.GetICON(), equip.GetGRADE(), 0, equip.EnchantCount, state, showInfo);
		}
		else
		{
			Setup(DataMaterial.GetByID(item.id), item.bundleCount, state, showInfo);
		}
	}

	void Show(uint id, string icon, uint grade, int count, int enchant, EStateCurrent state, bool showInfo)
	{
		this.id = id;
		this.showInfo = showInfo;
		SetState(state);

		transform.SetActive("imgIcon", true);
		SetSprite("imgIcon", icon);
		SetSprite("imgFrame", GameHelper.GetGradeFrame((EGrade)grade));
		SetLabel("labelCount", count > 0 ? count.ToString() : null);
		SetLabel("labelEnchant", enchant > 0 ? "+" + enchant : null);
	}

	/// <summary>
	/// An empty slot in that state.
	/// </summary>
	public void Reset(EStateCurrent state)
	{
		id = 0;
		showInfo = false;
		SetState(state);
		transform.SetActive("imgIcon", false);
		SetLabel("labelCount", null);
		SetLabel("labelEnchant", null);
	}

	public void Lock(bool isLock)
	{
		transform.SetActive("Lock", isLock);
	}

	void OnPress(bool isPressed)
	{
		if (!showInfo || id == 0)
			return;

		if (isPressed)
		{
			Root.Instance.CommonUIManager.OnShowItemSimpleInfo(id);
		}
		else
		{
			Root.Instance.CommonUIManager.OnHideItemSimpleInfo();
		}
	}

	void SetState(EStateCurrent state)
	{
		XSUIState uiState = transform.Search<XSUIState>("SlotState");
		if (uiState != null)
		{
			uiState.SetActive(state.ToString());
		}
	}

	void SetLabel(string name, string text)
	{
		UILabel label = transform.Search<UILabel>(name);
		if (label != null)
		{
			label.gameObject.SetActive(text != null);
			label.text = text;
		}
	}

	void SetSprite(string name, string spriteName)
	{
		UISprite sprite = transform.Search<UISprite>(name);
		if (sprite != null)
		{
			sprite.spriteName = spriteName;
		}
	}
}
