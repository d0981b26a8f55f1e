/// <summary>
/// The siege's battle window ("SiegeMain"): the siege plays once its actors have started.
/// </summary>
public class UISiegeMain : UIBattleMain
{
	protected override void OnStartPlay()
	{
		base.OnStartPlay();
		Messenger<PlaySiege.EPlayState, string, string>.Broadcast("OnPlaySiegeChangeState", PlaySiege.EPlayState.Play, string.Empty, string.Empty, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
