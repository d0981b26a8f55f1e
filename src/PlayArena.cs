using UnityEngine;
using System.Collections;

/// <summary>
/// Drives one arena match (10.PlayArena): the current deck against the opponent's, fought as a
/// dungeon battle; a win goes back to the lobby's arena after the victory pose, a loss after the
/// defeat advice.
/// </summary>
public class PlayArena : PlayWaveBattle
{
	protected override IEnumerator CreateBattleSystem()
	{
		((BattleSystemArena)battleSystem).InitArenaActors();
		yield return null;
	}

	protected override void OnWin()
	{
		Invoke("Exit", 3f);
	}
}
