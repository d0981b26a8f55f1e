using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The hero tournament's rounds: the offence party of the round against the target's defence
/// party of that round, as the server sent it with the targets.
/// </summary>
public class BattleSystemTournament : BattleSystem
{
	const string battleGroundName = "BattleGroundTournament";

	protected Dictionary<uint, GameObject> skillEffects = new Dictionary<uint, GameObject>();

	/// <summary>
	/// The actors by their DataActor enum ids, for a scene started on its own.
	/// </summary>
	public void InitForTest(string[] allyInfos, string[] enemyInfos)
	{
		foreach (string enumID in allyInfos)
			AddActor(new CharInfo(0, DataActor.GetIDByEnumID(enumID)), false);
		foreach (string enumID in enemyInfos)
			AddActor(new CharInfo(0, DataActor.GetIDByEnumID(enumID)), true);
	}

	/// <summary>
	/// A round whose offence party is empty is fought by the current deck.
	/// </summary>
	public void InitAllyActor()
	{
		TournamentInfo tournamentInfo = GameDataManager.Instance.GetTouramentInfo();
		TournamentInfo.PartyInfo partyInfo = tournamentInfo.offensePartyInfos[tournamentInfo.round];
		AddParty((partyInfo.GetCharCount() > 0) ? partyInfo.charInfos : Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos(), false);
	}

	public void InitEnemyActor()
	{
		TournamentInfo tournamentInfo = GameDataManager.Instance.GetTouramentInfo();
		AddParty(tournamentInfo.GetCurrentTargetTournamentInfo().partyInfos[tournamentInfo.round].charInfos, true);
	}

	public void SpawnBattleGroundTournament()
	{
		SpawnBattleGround(battleGroundName);
	}

	/// <summary>
	/// Loads the effect of every actor's skills once, kept inactive under the battle system.
	/// </summary>
	public void SpawnSkillEffectsForCache()
	{
		List<BattleActor> actors = new List<BattleActor>(allyActors);
		actors.AddRange(enemyActors);

		foreach (BattleActor actor in actors)
		{
			for (int i = 0; actor.actorData.GetSKILL_ID(i) != null; ++i)
			{
				uint skillID = actor.actorData.GetSKILL_ID(i).GetID();
				if (skillEffects.ContainsKey(skillID))
					continue;

				GameObject effect = ResourceHelper.Load("Prefab/Effect/Skill/" + DataSkill.GetEnumIDByID(skillID), true) as GameObject;
				if (effect != null)
				{
					effect.transform.parent = transform;
					effect.SetActive(false);
				}
				skillEffects[skillID] = effect;
			}
		}
	}

	/// <summary>
	/// PlayTournament reads wParam "1" as a win.
	/// </summary>
	protected override void OnFinishBattle(EBattleResultType result)
	{
		Messenger<PlayTournament.EPlayState, string, string>.Broadcast("OnPlayTournamentChangeState", PlayTournament.EPlayState.Result, ((int)result).ToString(), "", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
