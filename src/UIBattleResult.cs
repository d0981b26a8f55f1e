using UnityEngine;

/// <summary>
/// The result of a cleared dungeon ("BattleResult"): the deck's characters with the exp each got,
/// the player's exp and the gold; Confirm goes back to the lobby, where the dungeon's windows open
/// again.
/// </summary>
public class UIBattleResult : UIManager
{
	public UICharacterFrameLow[] deckFrames;
	public UILabel[] labelDeckExp;
	public UILabel labelUserExp;
	public GameObject goLevelUp;
	public XSUIIncrementNumberLabel labelGold;

	public void SetResultDeckItem(int index, CharInfo info, int addExp)
	{
		UIManagerHelper.SetCharacterFrameLow(deckFrames[index].gameObject, info);
		labelDeckExp[index].text = "+" + addExp;
	}

	public void SetUserInfo(int prevExp, int exp, bool levelUp)
	{
		labelUserExp.text = "+" + (exp - prevExp);
		goLevelUp.SetActive(levelUp);
	}

	void OnClickConfirm(GameObject go)
	{
		UIWindowManager.Instance.RestoreSceneWindow = true;
		SceneManager.Instance.ChangeScene("04.Lobby", true);
	}
}
