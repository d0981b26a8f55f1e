using System.Collections;
using UnityEngine;

/// <summary>
/// The result of an equipment enchant: after the effect (effectDelayTime) it shows the enchant
/// before and after, and the enchant page takes up its next round; a tap closes it.
/// </summary>
public class UIEquipEnchantResult : MonoBehaviour
{
	public UIEquipEnchant uiEquipEnchant;
	public float effectDelayTime = 2f;
	public UILabel labelBefore;
	public UILabel labelAfter;

	public void ResultShow()
	{
		gameObject.SetActive(true);
		labelBefore.text = string.Empty;
		labelAfter.text = string.Empty;
		StartCoroutine(ShowResult());
	}

	IEnumerator ShowResult()
	{
		yield return new WaitForSeconds(effectDelayTime);

		EquipItem origin = uiEquipEnchant.originEquip;
		EquipItem equip = Root.Instance.UserInfo.GetEquipItem(origin.key, origin.characterKey);
		labelBefore.text = "+" + origin.EnchantCount;
		labelAfter.text = "+" + equip.EnchantCount;
		uiEquipEnchant.OnCompleteEnchant();
	}

	void OnClick()
	{
		gameObject.SetActive(false);
	}
}
