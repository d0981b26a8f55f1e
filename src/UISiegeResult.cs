using UnityEngine;

/// <summary>
/// The end of a siege battle ("SiegeResult"): the monsters killed and the time it took; Confirm
/// goes back to the lobby.
/// </summary>
public class UISiegeResult : UIManager
{
	public UILabel labelKill;
	public UILabel labelTime;

	void OnEnable()
	{
		labelKill.text = BattleSystem.Instance.monsterIDList.Count.ToString();
		labelTime.text = ((int)BattleSystem.Instance.BattlePlayTime).ToString();
	}

	void OnClickConfirm(GameObject go)
	{
		Messenger<PlaySiege.EPlayState, string, string>.Broadcast("OnPlaySiegeChangeState", PlaySiege.EPlayState.Exit, string.Empty, string.Empty);
	}
}
