/// <summary>
/// The raid's battle: the deck against the raid monster. Plain: the other members of a multi raid
/// do not fight here; a kill reported by the battle server ends the monster (OnKillRaidMonster).
/// </summary>
public class BattleSystemRaid : BattleSystem
{
	public void OnKillRaidMonster()
	{
		foreach (BattleActor actor in enemyActors)
			Hit(actor, actor.hp);
	}

	/// <summary>
	/// PlayRaid reads the result from wParam as the integer of EBattleResultType.
	/// </summary>
	protected override void OnFinishBattle(EBattleResultType result)
	{
		Messenger<PlayRaid.EPlayState, string, string>.Broadcast("OnPlayRaidChangeState", PlayRaid.EPlayState.Result, ((int)result).ToString(), "", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
