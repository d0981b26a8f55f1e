/// <summary>
/// The arena's battle: the current deck against the opponent's deck (ArenaInfo). Plain: fought as
/// any dungeon's battle.
/// </summary>
public class BattleSystemArena : BattleSystem
{
	public void InitArenaActors()
	{
		RemoveAllActors();

		AddParty(Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos(), false);
		AddParty(GameDataManager.Instance.GetArenaInfo().enemyInfos, true);

		SetNationAndPartySkills();
	}
}
