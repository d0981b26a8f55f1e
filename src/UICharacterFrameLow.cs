using UnityEngine;

/// <summary>
/// The small card of one character: icon, grade frame, level, enchant and ultimate under "FrameInfo".
/// With showInfo, holding it down shows the character's simple info. In a book (isBookUI) a
/// character the player never owned is shown grey.
/// </summary>
public class UICharacterFrameLow : MonoBehaviour
{
	public bool isBookUI;

	uint id;
	bool showInfo;

	public void Setup(uint id)
	{
		Setup(id, 1, 0, 0);
	}

	/// <summary>
	/// info is the player's own character behind the frame (for its like mark), or null.
	/// </summary>
	public void Setup(uint id, int level, int lvEnchant, int ultimate, CharInfo info = null, bool showInfo = false)
	{
		DataActor actor = DataActor.GetByID(id);
		if (actor == null)
		{
			Reset();
			return;
		}

		this.id = id;
		this.showInfo = showInfo;
		transform.SetActive("FrameInfo", true);

		UISprite icon = transform.Search<UISprite>("imgIcon");
		if (icon != null)
		{
			icon.spriteName = actor.GetICON_NAME();
			icon.color = (isBookUI && !Root.Instance.UserInfo.IsExistCharacter(actor, true)) ? Color.gray : Color.white;
		}
		UISprite frame = transform.Search<UISprite>("imgFrame");
		if (frame != null)
		{
			frame.spriteName = GameHelper.GetGradeFrame((EGrade)actor.GetGRADE());
		}

		SetLabel("labelLevel", "Lv." + level);
		SetLabel("labelEnchant", lvEnchant > 0 ? "+" + lvEnchant : null);
		SetLabel("labelUltimate", ultimate > 0 ? ultimate.ToString() : null);
		transform.SetActive("imgLike", info != null && GameDataManager.Instance.IsLike(info.Key));
	}

	/// <summary>
	/// An empty card.
	/// </summary>
	public void Reset()
	{
		id = 0;
		showInfo = false;
		transform.SetActive("FrameInfo", false);
	}

	void OnPress(bool isPressed)
	{
		if (!showInfo || id == 0)
			return;

		if (isPressed)
		{
			Root.Instance.CommonUIManager.OnShowCharacterSimpleInfo(id);
		}
		else
		{
			Root.Instance.CommonUIManager.OnHideCharacterSimpleInfo();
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
}
