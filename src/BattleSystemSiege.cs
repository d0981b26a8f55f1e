/// <summary>
/// The siege's battle: the deck against the siege dungeon's monsters. Plain: fought as any
/// dungeon's battle.
/// </summary>
public class BattleSystemSiege : BattleSystem
{
	protected override void OnFinishBattle(EBattleResultType result)
	{
		Messenger<PlaySiege.EPlayState, string, string>.Broadcast("OnPlaySiegeChangeState", PlaySiege.EPlayState.Result, ((int)result).ToString(), "", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
