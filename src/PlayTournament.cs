/*
 * Runs a hero tournament scene as a series of rounds. Start builds the battlefield from the
 * inspector strings under a LocalRoot or from game data otherwise, then enters Ready. ChangeState
 * turns a Result into Win or Defeat. Each of those asks TournamentInfo whether another round
 * follows, which rebuilds the actors through OnNextRoundBattle; if not, it records completion
 * triggers and reports the outcome to the server. The reply updates trophies and ranks, then after
 * a delay opens the result window, which reads isWinTournament as set before the call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class PlayTournament : MonoBehaviour
{
	public string[] allyInfos;
	public string[] enemyInfos;
	
	public BattleSystemTournament battleSystem;
	
	public enum EPlayState
	{
		Pause,
		Ready,
		Play,
		Result,
		Win,
		Defeat,
		Exit,
	}
	protected EPlayState playState;

	protected UIManager commonUIManager;
	protected UIManager playUIManager;

	/// <summary>
	/// Set just before finishHeroTournament is called and read later by its callback and the result
	/// window, so it must be assigned before the request goes out.
	/// </summary>
	protected bool isWinTournament = false;
	
	void Awake ()
	{
		Debug.Log("PlayTournament.Awake()");
	}
	
	void OnEnable()
	{
		Messenger<EPlayState, string, string>.AddListener("OnPlayTournamentChangeState", OnPlayTournamentChangeState);

		Messenger.		AddListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.		AddListener("OnStartPlayTournament", OnStartPlayTournament);

		Messenger.		AddListener("OnReadyBattle", OnReadyBattle);
		Messenger.		AddListener("OnStartBattle", OnStartBattle);
	}

	void OnDisable()
	{
		Messenger<EPlayState, string, string>.	RemoveListener("OnPlayTournamentChangeState", OnPlayTournamentChangeState);
		
		Messenger.			RemoveListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.			RemoveListener("OnStartPlayTournament", OnStartPlayTournament);

		Messenger.			RemoveListener("OnReadyBattle", OnReadyBattle);
		Messenger.			RemoveListener("OnStartBattle", OnStartBattle);
	}


	void OnEnableBattleSystem ()
	{
		battleSystem.gameObject.SetActive(true);
	}

	IEnumerator Start ()
	{
		Debug.Log("PlayTournament.Start()");
		
		while (Root.Instance.CommonUIManager == null) yield return null;
		commonUIManager = Root.Instance.CommonUIManager;
		
		yield return StartCoroutine(SceneManager.Instance.LoadPlayUI());
		
		if (SceneManager.HasError.Length > 0)
			yield break;

		playUIManager = Root.Instance.GetUIManager("[UI] Play");

		// Kept active while actors, skills and the battleground are built, then turned off again
		// until OnEnableBattleSystem reactivates it.
		battleSystem.gameObject.SetActive(true);

		if(Root.Instance is LocalRoot)
		{
			// The test setup runs only when both inspector arrays are non-empty; otherwise a
			// LocalRoot gets no actors here.
			if (allyInfos.Length > 0 && enemyInfos.Length > 0)
				battleSystem.InitForTest(allyInfos, enemyInfos);
		}
		else
		{
			battleSystem.InitAllyActor();
			battleSystem.InitEnemyActor();
		}

		battleSystem.SetNationAndPartySkills();
		battleSystem.SpawnBattleGroundTournament();
		battleSystem.SpawnSkillEffectsForCache();

		battleSystem.ForceChangeStateAll("Ready");
		
		ChangeState(EPlayState.Ready);

		battleSystem.gameObject.SetActive(false);
		
		// instantiated all battle-object at scene.
		Messenger.Broadcast("OnLoadedSceneObject", MessengerMode.DONT_REQUIRE_LISTENER);
		
		yield return new WaitForSeconds(2F);
	}




	/// <summary>
	/// Runs between rounds. Old actors are removed and fresh ones built, the Ready screen shows for
	/// two seconds, then play resumes without waiting for a start message.
	/// </summary>
	IEnumerator OnNextRoundBattle()
	{
		battleSystem.RemoveAllActors();
		battleSystem.InitAllyActor();
		battleSystem.InitEnemyActor();
		battleSystem.SetNationAndPartySkills();
		battleSystem.ForceChangeStateAll("Ready");
		
		ChangeState(EPlayState.Ready);
		
		yield return new WaitForSeconds(2F);

		ChangeState(EPlayState.Play);
	}

	void OnStartPlayTournament()
	{
		ChangeState(EPlayState.Play);
	}

	void OnReadyBattle ()
	{
		battleSystem.OnReadyBattleActors();
	}
	
	void OnStartBattle ()
	{
		battleSystem.OnStartBattleActors();
	}


	/// <summary>
	/// There is no same-state check, and playState is written after the switch, so after Result's
	/// nested Win or Defeat it ends as Result. lParam is unused.
	/// </summary>
	void ChangeState(EPlayState state, string wParam = "", string lParam = "")
	{
		TournamentInfo touramentInfo = GameDataManager.Instance.GetTouramentInfo();
		
		switch (state)
		{
		case EPlayState.Ready:
			UIWindowManager.Instance.OnShowUIWindow("TournamentMain", true);
			Messenger.Broadcast("OnReadyTournamentMain", MessengerMode.DONT_REQUIRE_LISTENER);

			break;

		case EPlayState.Result:
			battleSystem.IsPlayableBattle = false;
		
			// wParam must be numeric: 1 means a win and any other number a defeat, and Int32.Parse
			// throws on the default empty string.
			if (System.Int32.Parse(wParam) == 1)
			{
				ChangeState(EPlayState.Win);
			}
			else
			{
				ChangeState(EPlayState.Defeat);
			}

			break;

		case EPlayState.Win:
		{
			DeviceHelper.OnVibrate();
			
			battleSystem.RestoreBattleTimeScale();
			battleSystem.IsPlayableBattle = false;

			// OnNextRound receives the round outcome and returns whether another round follows.
			// True restarts the field; false finishes the tournament.
			bool isNextRound = touramentInfo.OnNextRound(true);
			if (isNextRound)
			{
				StartCoroutine(OnNextRoundBattle());
				Messenger.Broadcast("OnNextRoundBattle", MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				Messenger<bool>.Broadcast("OnTournamentEnd", true, MessengerMode.DONT_REQUIRE_LISTENER);
				
				string checkTriggers = CompletionHelper.checkCompletion(ECompletionType.EnterHeroTournament, "0", 1);
				string checkTrigger = CompletionHelper.checkCompletion(ECompletionType.VictoryHeroTournament, "0", 1);

				// Both trigger strings are joined with ";" when both are non-empty, so "A" and "B"
				// become "A;B", and Distinct removes repeats before the result is queued under
				// checkCompletions.
				if (checkTrigger != string.Empty)
				{
					if (checkTriggers != string.Empty)
						checkTriggers += ";";

					checkTriggers += checkTrigger;
				}

				if (checkTriggers != string.Empty)
				{
					checkTriggers = CompletionHelper.Distinct(checkTriggers);
					NetworkManager.Instance.AddPayload("checkCompletions", new object[] { checkTriggers });
				}
				
				isWinTournament = true;

				// Battle time is truncated to an int. The service receives the target's user key,
				// 1 for a win, that time and the current server time.
				int attakElapsedTime = (int)BattleSystem.Instance.BattlePlayTime;

				NetworkManager.Instance.Call(OnNetworkCallback_FinishTournament, "HeroTournamentService.finishHeroTournament",
										touramentInfo.GetCurrentTargetTournamentInfo().userKey,  // target user key
										1,  // win(1), lose(2)
										attakElapsedTime,						// attack elapsed time
										TimeHelper.GetServerCurrentTime() // start battle time

										                      );
			}
		}
		break;
			
		case EPlayState.Defeat:
		{
			DeviceHelper.OnVibrate();

			battleSystem.RestoreBattleTimeScale();
			battleSystem.IsPlayableBattle = false;
			
			bool isNextRound = touramentInfo.OnNextRound(false);
			if (isNextRound)
			{
				StartCoroutine(OnNextRoundBattle());
				Messenger.Broadcast("OnNextRoundBattle", MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				string checkTriggers = CompletionHelper.checkCompletion(ECompletionType.EnterHeroTournament, "0", 1);
				string checkTrigger = CompletionHelper.checkCompletion(ECompletionType.DefeatHeroTournament, "0", 1);
				
				if (checkTrigger != string.Empty)
				{
					if (checkTriggers != string.Empty)
						checkTriggers += ";";
					
					checkTriggers += checkTrigger;
				}

				if (checkTriggers != string.Empty)
				{
					checkTriggers = CompletionHelper.Distinct(checkTriggers);
					NetworkManager.Instance.AddPayload("checkCompletions", new object[] { checkTriggers });
				}
				
				Messenger<bool>.Broadcast("OnTournamentEnd", false, MessengerMode.DONT_REQUIRE_LISTENER);
				
				isWinTournament = false;

				int attakElapsedTime = (int)BattleSystem.Instance.BattlePlayTime;

				NetworkManager.Instance.Call(OnNetworkCallback_FinishTournament, "HeroTournamentService.finishHeroTournament",
							touramentInfo.GetCurrentTargetTournamentInfo().userKey,  // target user key
							2,  // win(1), lose(2)
							attakElapsedTime,						// attack elapsed time
							TimeHelper.GetServerCurrentTime() // start battle time
					);
			}
		}
		break;
			
		case EPlayState.Exit:
			battleSystem.RestoreBattleTimeScale();
			
			// The lobby is told to open its main and tournament windows once it loads.
			UIWindowManager.Instance.AddReservedEnableUIWindow(new string[] { "LobbyMain", "HeroTournament" });
			SceneManager.Instance.ChangeScene("04.Lobby", true);

			break;
			
		case EPlayState.Pause:
			battleSystem.PauseTimeScale();
			battleSystem.IsPauseBattle = true;
		break;

		case EPlayState.Play:
			battleSystem.RestoreBattleTimeScale();
			battleSystem.IsPlayableBattle = true;
			battleSystem.IsPauseBattle = false;
		break;
		}
		
		playState = state;
	}

	void OnNetworkCallback_FinishTournament(Hashtable result)
	{
		TournamentInfo touramentInfo = GameDataManager.Instance.GetTouramentInfo();

		// The date and trophy fields are read before the error check, so the reply must carry them
		// in both cases. Dates must match "yyyy-MM-dd HH:mm:ss" or ParseExact throws, and numbers
		// must be boxed longs, which the double cast unboxes and then narrows to int.
		touramentInfo.endPlayTime = DateTime.ParseExact((string)result["endPlayTime"], "yyyy-MM-dd HH:mm:ss", null);
		touramentInfo.accumTrophy = (int)(long)result["accumTrophy"];
		touramentInfo.lastAccumTrophyUpdateTime = DateTime.ParseExact((string)result["lastAccumTrophyUpdateTime"], "yyyy-MM-dd HH:mm:ss", null);
		Root.Instance.UserInfo.SetTrophy((int)(long)result["trophy"]);
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

		bool isChanged = false;
		if (result.ContainsKey("error") == false)
		{
			if (isWinTournament)
			{
				// Ranks change only on a tournament win: the old rank moves to prevRank,
				// targetRank becomes the user's rank, and rank becomes the target's rank.
				touramentInfo.prevRank = touramentInfo.rank;
				touramentInfo.rank = (int)(long)result["targetRank"];
				
				touramentInfo.GetCurrentTargetTournamentInfo().rank = (int)(long)result["rank"];
			}
		}
		else
		{
			// On an error reply, retry data is stored, a notice is shown, and isChanged is passed
			// to the result window as its error flag.
			Root.Instance.UserInfo.DungeonRetry = (Hashtable)result["dungeonRetry"];
			
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_GAME_TOURNAMENT_CHANGED_TARGETRANK",
                                                         "CONFIRM", null);
			
			isChanged = true;
		}
		
		StartCoroutine(OnShowTournamentResult(3F, isChanged));
	}

    private IEnumerator OnShowTournamentResult(float delayTime, bool isError)
	{
		// A zero or negative delay shows the result at once. The hide broadcast comes before
		// TournamentResult opens, and its UITournamentResult then receives the win flag and the
		// error flag.
		if (delayTime > 0F)
			yield return new WaitForSeconds(delayTime);
		
		Messenger.Broadcast("OnHideTournamentResultUI", MessengerMode.DONT_REQUIRE_LISTENER);
		
		UIWindow tournamentResultUI = UIWindowManager.Instance.OnShowUIWindow("TournamentResult", true);
		
		tournamentResultUI.GetComponent<UITournamentResult>().Set(isWinTournament, isError);
	}

	void OnPlayTournamentChangeState (EPlayState state, string wParam, string lParam)
	{
		ChangeState(state, wParam, lParam);
	}
}
