using UnityEngine;

/// <summary>
/// The short information of one character by data id: card, name and grade.
/// </summary>
public class UICharacterSimpleInfo : MonoBehaviour
{
	public UICharacterFrameLow characterFrame;
	public UILabel labelName;
	public UILabel labelGrade;

	public void Setup(uint id)
	{
		DataActor actor = DataActor.GetByID(id);
		if (actor == null)
			return;

		characterFrame.Setup(id);
		labelName.text = actor.GetNAME();
		labelGrade.text = ((EGrade)actor.GetGRADE()).ToString();
	}
}
