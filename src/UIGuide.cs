using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The feature guides still to show, from the settings (one flag a guide, cleared when it ends),
/// and what the running guide works on.
/// </summary>
public class UIGuide : MonoBehaviour
{
	public enum eGuide
	{
		EquipEquipment,
		EquipEnchant,
		EquipUpgrade,
		CharEnchant,
		CharUpgrade,
		CharSkillUp,
		CharLevelUp,
		NationSkillUp,
		Max,
	}

	/// <summary>
	/// What the running guide works on: 1 is the key of its character.
	/// </summary>
	public Dictionary<int, string> checkKeyWord = new Dictionary<int, string>();

	private List<eGuide> guideList;

	/// <summary>
	/// The pending guides in order; Max always ends the list.
	/// </summary>
	public List<eGuide> currentGuideList
	{
		get
		{
			if (guideList == null)
			{
				SettingPrefs prefs = SettingPrefs.Instance;
				bool[] pending = { prefs.EQUIP_EQUIPMENT_GUIDE, prefs.EQUIP_ENCHANT_GUIDE, prefs.EQUIP_UPGRADE_GUIDE, prefs.CHAR_ENCHANT_GUIDE,
					prefs.CHAR_UPGRADE_GUIDE, prefs.CHAR_SKILLUP_GUIDE, prefs.CHAR_LEVELUP_GUIDE, prefs.NATION_SKILLUP_GUIDE };

				guideList = new List<eGuide>();
				for (int i = 0; i < pending.Length; ++i)
				{
					if (pending[i])
					{
						guideList.Add((eGuide)i);
					}
				}
				guideList.Add(eGuide.Max);
			}
			return guideList;
		}
		set { guideList = value; }
	}

	/// <summary>
	/// A guide works on the leader of the current deck; without one it cannot run.
	/// </summary>
	public bool ReCheckGuide()
	{
		checkKeyWord.Clear();

		CharInfo leader = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfo(0);
		if (leader == null)
			return false;

		checkKeyWord[1] = leader.Key.ToString();
		return true;
	}
}
