using UnityEngine;

/// <summary>
/// The information of one skill at the level a character has in it: its frame, name, description
/// and cool time.
/// </summary>
public class UISkillDetailInfo : MonoBehaviour
{
	public UISkillFrame skillFrame;
	public UILabel labelName;
	public UILabel labelDesc;
	public UILabel labelCoolTime;

	/// <summary>
	/// info is the character that has the skill, or null to show it at level 1.
	/// </summary>
	public void Setup(DataSkill data, CharInfo info)
	{
		skillFrame.Set(data.GetID(), info, UISkillFrame.ECurrentState.Normal, true);
		labelName.text = data.GetNAME();
		labelDesc.text = GameHelper.GetSkillDesc(data.GetID(), skillFrame.level);
		labelCoolTime.text = GameHelper.GetSkillCoolTimeDesc(data.GetID(), skillFrame.level);
	}
}
