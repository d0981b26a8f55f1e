/// <summary>
/// The raid's battle: the deck against the raid monster. Plain: the other members of a multi raid
/// do not fight here; a kill reported by the battle server ends the monster (OnKillRaidMonster)
/// and the battle, as a win, unless it is over already.
/// </summary>
public class BattleSystemRaid : BattleSystem
{
	public void OnKillRaidMonster()
	{
		if (isFinished)
			return;

		foreach (BattleActor actor in enemyActors)
			Hit(actor, actor.hp);

		isFinished = true;
		OnFinishBattle(EBattleResultType.Win);
	}

	/// <summary>
	/// PlayRaid reads the result from wParam as the integer of EBattleResultType.
	/// </summary>
	protected override void OnFinishBattle(EBattleResultType result)
	{
		Messenger<PlayRaid.EPlayState, string, string>.Broadcast("OnPlayRaidChangeState", PlayRaid.EPlayState.Result, ((int)result).ToString(), "", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
