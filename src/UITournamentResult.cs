using UnityEngine;

/// <summary>
/// The end of a hero tournament challenge ("TournamentResult"): won or lost, the rank and the
/// trophies; Confirm goes back to the lobby.
/// </summary>
public class UITournamentResult : UIManager
{
	public XSUIState state;
	public UILabel labelRank;
	public UILabel labelTrophy;

	/// <summary>
	/// isError: the target's rank changed meanwhile, so the win took no rank.
	/// </summary>
	public void Set(bool isWin, bool isError)
	{
		TournamentInfo info = GameDataManager.Instance.GetTouramentInfo();
		state.SetActive(isWin ? "Win" : "Lose");
		labelRank.text = (isWin && !isError) ? string.Format("{0} > {1}", info.prevRank, info.rank) : info.rank.ToString();
		labelTrophy.text = info.accumTrophy.ToString();
	}

	void OnClickConfirm(GameObject go)
	{
		Messenger<PlayTournament.EPlayState, string, string>.Broadcast("OnPlayTournamentChangeState", PlayTournament.EPlayState.Exit, string.Empty, string.Empty);
	}
}
