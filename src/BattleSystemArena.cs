/// <summary>
/// The arena's battle: the current deck against the opponent's deck (ArenaInfo). Plain: fought as
/// any dungeon's battle.
/// </summary>
public class BattleSystemArena : BattleSystem
{
	public void InitArenaActors()
	{
		RemoveAllActors();

		foreach (CharInfo charInfo in Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos())
		{
			if (charInfo != null)
				AddActor(charInfo, false);
		}
		foreach (CharInfo charInfo in GameDataManager.Instance.GetArenaInfo().enemyInfos)
		{
			if (charInfo != null)
				AddActor(charInfo, true);
		}

		SetNationAndPartySkills();
	}
}
