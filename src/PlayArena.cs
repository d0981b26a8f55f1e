using UnityEngine;
using System.Collections;

/// <summary>
/// Drives one arena match (10.PlayArena): the current deck against the opponent's, fought as a
/// dungeon battle and reported to the server; a win goes back to the lobby's arena after the
/// victory pose, a loss after the defeat advice, where the arena shows the new record.
/// </summary>
public class PlayArena : PlayWaveBattle
{
	protected override IEnumerator CreateBattleSystem()
	{
		((BattleSystemArena)battleSystem).InitArenaActors();
		yield return null;
	}

	/// <summary>
	/// The server counts the match: a win (1) or a loss (2); a match against an ally counts for
	/// nothing.
	/// </summary>
	protected override void OnFinishBattle(EBattleResultType battleResultType)
	{
		ArenaInfo arenaInfo = GameDataManager.Instance.GetArenaInfo();
		NetworkManager.Instance.Call(OnNetworkCallback_FinishArena, "ArenaService.finishArena", arenaInfo.enemyKey, (battleResultType == EBattleResultType.Win) ? 1 : 2, arenaInfo.isFriendship ? 1 : 0);
		base.OnFinishBattle(battleResultType);
	}

	void OnNetworkCallback_FinishArena(Hashtable result)
	{
		Root.Instance.UserInfo.ArenaRecord.totalMatchCount = (int)(long)result["totalMatchCount"];
	}

	protected override void OnWin()
	{
		Invoke("Exit", 3f);
	}
}
