/*
 * Shows one reward in one of three layouts (gold, item or character), chosen from the reward type
 * that GameHelper derives from the id. Equipment and material share the item frame, and the id is
 * also written into the frame object's name.
 */
using UnityEngine;

public class UIShellItem : MonoBehaviour 
{
	public XSUIState type;
	public XSUIState state;
	public UIItemFrame itemFrame;
	public UICharacterFrameLow characterFrame;
	public UILabel labelGold;

	public uint id;
	public int count;

	/// <summary>
	/// Types other than these four leave the layout unchanged but still store the id.
	/// </summary>
	public void Setup(uint id, int value = 0)
	{
		switch(GameHelper.GetBattleRewardTypeByID(id))
		{
		case EBattleRewardType.Gold:
			{
				GameObject scroll = type.SetActive("Gold");
				labelGold.text = "+" + id.ToString();
			}
			break;
		case EBattleRewardType.Equipment:
			{
				GameObject scroll = type.SetActive("Item");
				itemFrame.Setup(DataEquipment.GetByID(id), value, UIItemFrame.EStateCurrent.Normal, true);
				itemFrame.gameObject.name = id.ToString();
			}
			break;
		case EBattleRewardType.Character:
			{
				GameObject scroll = type.SetActive("Character");
				UIManagerHelper.SetCharacterFrameLowByID(this.characterFrame.gameObject, id, true);
				this.characterFrame.gameObject.name = id.ToString();
			}
			break;
		case EBattleRewardType.Material:
			{
				GameObject scroll = type.SetActive("Item");
				itemFrame.Setup(DataMaterial.GetByID(id), value, UIItemFrame.EStateCurrent.Normal, true);
				itemFrame.gameObject.name = id.ToString();
			}
			break;
		}

		this.id = id;
	}
}
