using UnityEngine;

/// <summary>
/// The icon of one skill ("imgIcon") with its level (labelLevel): the level the character has in
/// it, or 1 without a character.
/// </summary>
public class UISkillFrame : MonoBehaviour
{
	public enum ECurrentState
	{
		Normal,
	}

	public uint id;
	public int level;
	public UILabel labelLevel;

	public void Set(uint id, CharInfo info, ECurrentState state, bool showLevel)
	{
		this.id = id;
		DataSkill skill = DataSkill.GetByID(id);
		UISprite icon = transform.Search<UISprite>("imgIcon");
		if (skill != null && icon != null)
		{
			icon.spriteName = skill.GetICON();
		}

		XSUIState stateObject = transform.Search<XSUIState>("FrameState");
		if (stateObject != null)
		{
			stateObject.SetActive(state.ToString());
		}

		level = GetLevel(info);
		labelLevel.gameObject.SetActive(showLevel);
		labelLevel.text = "Lv." + level;
	}

	int GetLevel(CharInfo info)
	{
		if (info == null)
			return 1;

		for (int i = 0; info.CharacterData.GetSKILL_ID(i) != null; i++)
		{
			if (info.CharacterData.GetSKILL_ID(i).GetID() == id)
				return GameHelper.GetSkillLevelByString(info.SkillLevel, i);
		}
		return 1;
	}
}
