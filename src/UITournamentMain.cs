/// <summary>
/// The hero tournament's battle window ("TournamentMain"): the round being fought; each round
/// starts after the ready time, and the window steps aside for the tournament's result.
/// </summary>
public class UITournamentMain : UIBattleMain
{
	public UILabel labelRound;

	protected override string ReadyMessage
	{
		get { return "OnReadyTournamentMain"; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Messenger.AddListener("OnHideTournamentResultUI", OnHideTournamentResultUI);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Messenger.RemoveListener("OnHideTournamentResultUI", OnHideTournamentResultUI);
	}

	protected override void OnReadyMain()
	{
		labelRound.text = (GameDataManager.Instance.GetTouramentInfo().round + 1).ToString();
		base.OnReadyMain();
	}

	protected override void OnStartPlay()
	{
		base.OnStartPlay();
		Messenger.Broadcast("OnStartPlayTournament", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnHideTournamentResultUI()
	{
		UIWindowManager.Instance.OnShowUIWindow("TournamentMain", false);
	}
}
