using System.Collections;
using UnityEngine;

/// <summary>
/// The new player's first battle ("[Scene] PrologueBattle"): the prologue plays over it, then
/// the player's first deck fights the prologue dungeon, and the lobby follows.
/// </summary>
public class PrologueBattle : MonoBehaviour
{
	public BattleSystem battleSystem;
	public GameObject prologue;

	bool isStarted;

	void OnEnable()
	{
		Messenger.AddListener("OnPlayPrologueBattle", OnPlayPrologueBattle);
		Messenger<EBattleResultType>.AddListener("OnFinishBattle", OnFinishBattle);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("OnPlayPrologueBattle", OnPlayPrologueBattle);
		Messenger<EBattleResultType>.RemoveListener("OnFinishBattle", OnFinishBattle);
	}

	void OnPlayPrologueBattle()
	{
		if (isStarted)
			return;

		isStarted = true;
		prologue.SetActive(false);
		StartCoroutine(PlayBattle());
	}

	IEnumerator PlayBattle()
	{
		yield return StartCoroutine(battleSystem.CreateBattleSystem((uint)DataDungeon.eDungeonID.PROLOGUE_DUNGEON));
		battleSystem.OnStartBattleActors();
		battleSystem.IsPlayableBattle = true;
	}

	void OnFinishBattle(EBattleResultType result)
	{
		battleSystem.IsPlayableBattle = false;
		SceneManager.Instance.ChangeScene("04.Lobby", true);
	}
}
