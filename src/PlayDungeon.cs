using System.Collections;

/// <summary>
/// Drives one dungeon that has no wave file (10.PlayDungeon, the raid types entered from the ally
/// pick): the entered dungeon is fought and cleared as a wave battle.
/// </summary>
public class PlayDungeon : PlayWaveBattle
{
	protected override IEnumerator CreateBattleSystem()
	{
		DungeonInfo dungeonInfo = GameDataManager.Instance.GetDungeonInfo();
		battleInfo.Enter(dungeonInfo.dungeonID, Root.Instance.UserInfo.GetCurrentDeckInfo(), dungeonInfo.allyInfo, null);

		return base.CreateBattleSystem();
	}
}
