/*
 * Runs a raid battle scene as a state machine over EPlayState, driven by Messenger events that
 * OnEnable subscribes and OnDisable removes. Start loads the play UI and builds the battle system
 * for the current raid's dungeon, then leaves it inactive until an enable message arrives.
 * ChangeState is where each state takes effect: Ready, Play and Pause adjust the battle, Result
 * branches by raid mode, and Exit disconnects and returns to the lobby. Disconnects, server errors
 * and removal of the local user all end in Exit, some by way of a message box callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class PlayRaid : MonoBehaviour
{
	public BattleSystemRaid battleSystem;

	public enum EPlayState
	{
		None,
		Pause,
		Ready,
		Play,
		Result,
		Win,
		Defeat,
		Exit,
	};

	/// <summary>
	/// Result, Win, Defeat and Exit are declared after the other states, so they compare greater
	/// than them; OnDisconnect and OnError rely on that order to ignore failures once a result is
	/// reached. The field starts as None, the enum's default.
	/// </summary>
	protected EPlayState		playState;

	protected RaidInfo			raidInfo;

	protected UIManager commonUIManager;
	protected UIManager playUIManager;

	void Awake ()
	{
		Debug.Log("PlayRaid.Awake()");

		if (GameDataManager.Instance != null)
		{

		}
	}

	/// <summary>
	/// Every subscription here is undone in OnDisable with the same event name and type arguments,
	/// so the two lists must be changed together.
	/// </summary>
	void OnEnable()
	{
		Messenger<EPlayState, string, string>.AddListener("OnPlayRaidChangeState", OnPlayRaidChangeState);

		Messenger.		AddListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.		AddListener("CompletedLoadingUI", CompletedLoadingUI);
		Messenger.		AddListener("OnStartPlayRaid", OnStartPlayRaid);

		Messenger.		AddListener("OnReadyBattle", OnReadyBattle);
		Messenger.		AddListener("OnStartBattle", OnStartBattle);

		Messenger.		AddListener("OnDisconnect", OnDisconnect);
		Messenger<int, string>.AddListener("OnError", OnError);
		Messenger<int, EChannelOutType>.AddListener("OnOutUser", OnOutUser);

		Messenger<EBattleResultType>.AddListener("OnFinishBattle", OnFinishBattle);
	}
	
	void OnDisable()
	{
		Messenger<EPlayState, string, string>.RemoveListener("OnPlayRaidChangeState", OnPlayRaidChangeState);
		
		Messenger.			RemoveListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.			RemoveListener("CompletedLoadingUI", CompletedLoadingUI);
		Messenger.			RemoveListener("OnStartPlayRaid", OnStartPlayRaid);

		Messenger.			RemoveListener("OnReadyBattle", OnReadyBattle);
		Messenger.			RemoveListener("OnStartBattle", OnStartBattle);

		Messenger.			RemoveListener("OnDisconnect", OnDisconnect);
		Messenger<int, EChannelOutType>.	RemoveListener("OnOutUser", OnOutUser);
		Messenger<int, string>.				RemoveListener("OnError", OnError);

		Messenger<EBattleResultType>.		RemoveListener("OnFinishBattle", OnFinishBattle);
	}

	void OnDisconnect()
	{
		// Once playState is Result or later, a dropped battle connection no longer interrupts the
		// finished raid.
		if (playState >= EPlayState.Result) return;

		Debug.LogError("PlayRaid::OnDisconnect() : "+playState);

		Root.Instance.CommonUIManager.HideServerLoading();
        // Confirming the box calls OnMessageBoxCallback_Error, which leaves through Exit; the
        // Pause below freezes battle time until then.
        MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_BATTLESERVER_DISCONNECT", "CONFIRM", OnMessageBoxCallback_Error);

		ChangeState(EPlayState.Pause);
	}

	public void OnOutUser(int userKey, EChannelOutType outType)
	{
		if (userKey == (long)Root.Instance.UserInfo.Key)
		{
			ChangeState(EPlayState.Exit);
		}
	}

	public void OnError(int errorCode, string errorMessgae)
	{
		if (playState >= EPlayState.Result) return;

		// The numeric code is turned into its Protocol.ErrorCode name, which is then used as a
		// localization key.
		string errorCodeKey = ((Protocol.ErrorCode)errorCode).ToString();

		// When localizing the key gives back the key itself, it is treated as having no entry and
		// the server's own message is shown instead.
		if (Localization.Localize(errorCodeKey) == errorCodeKey)
		{
			MessageBoxHelper.ShowMessageBox_OneButton(Localization.Localize("ALERT"), errorMessgae, Localization.Localize("CONFIRM"), OnMessageBoxCallback_Error, errorCodeKey);
		}
		else
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", errorCodeKey, "CONFIRM", OnMessageBoxCallback_Error, errorCodeKey);
		}

		Root.Instance.CommonUIManager.HideServerLoading();
	}

	void OnFinishBattle(EBattleResultType battleResultType)
	{
		Root.Instance.CommonUIManager.HideServerLoading();

		if (battleResultType == EBattleResultType.Lose)
		{
			// Battle time is truncated to an int before being sent to exitRaid; the reply only
			// restores the time scale.
			int attackElapsedTime = (int)BattleSystem.Instance.BattlePlayTime;
			NetworkManager.Instance.Call(OnNetworkCallback_ExitRaid, "RaidService.exitRaid", attackElapsedTime);
		
			ChangeState(EPlayState.Defeat);
		}
		else if (battleResultType == EBattleResultType.Win)
		{
			// A win opens reward selection here without calling ChangeState, so playState is left
			// as it was.
			UIWindowManager.Instance.OnShowUIWindow("SelectRewardRaid", true);
			battleSystem.OnKillRaidMonster();
		}

		battleSystem.IsPlayableBattle = false;
	}

	void OnMessageBoxCallback_Error(int buttonIndex, string data)
	{
		ChangeState(EPlayState.Exit);
	}

	/// <summary>
	/// Runs as a coroutine. It waits for the common UI manager to exist and then for the play UI to
	/// load, and it stops early if the scene manager recorded an error.
	/// </summary>
	IEnumerator Start ()
	{
		Debug.Log("PlayRaid.Start()");

		while (Root.Instance.CommonUIManager == null) yield return null;
		commonUIManager = Root.Instance.CommonUIManager;

		yield return StartCoroutine(SceneManager.Instance.LoadPlayUI());

		if (SceneManager.HasError.Length > 0)
			yield break;

		playUIManager = Root.Instance.GetUIManager("[UI] Play");

		raidInfo = GameDataManager.Instance.GetRaidInfo();
		yield return StartCoroutine(battleSystem.CreateBattleSystem((uint)raidInfo.dungeonID));

		battleSystem.ForceChangeStateAll("Ready");

		ChangeState(EPlayState.Ready);

		// Left inactive after setup; OnEnableBattleSystem turns it back on when that message is
		// broadcast.
		battleSystem.gameObject.SetActive(false);

		// instantiated all battle-object at scene.
		Messenger.Broadcast("OnLoadedSceneObject", MessengerMode.DONT_REQUIRE_LISTENER);
	}   
	

	
	void CompletedLoadingUI ()
	{
		// If Start has already entered Ready, the same-state guard in ChangeState makes this call
		// do nothing.
		ChangeState(EPlayState.Ready);
	}

	void OnEnableBattleSystem ()
	{
		battleSystem.gameObject.SetActive(true);
	}

	void OnStartPlayRaid()
	{
		Debug.LogError("OnStartPlayRaid");
		ChangeState(EPlayState.Play);
	}
	
	void OnReadyBattle ()
	{
		battleSystem.OnReadyBattleActors();

		Debug.LogError("OnReadyBattle()");
	}
	
	void OnStartBattle ()
	{
		Debug.LogError("OnStartBattle()");

		// Actors are started before the state change, so they start even when playState is already
		// Play and ChangeState returns early.
		battleSystem.OnStartBattleActors();
		
		ChangeState(EPlayState.Play);
	}

	/// <summary>
	/// For Result, wParam must hold the numeric value of an EBattleResultType, because int.Parse
	/// throws on the default empty string. For Exit, "defeat" and "quit" adjust the automatic raid
	/// settings. lParam is unused. playState is written after the switch, so when Result calls
	/// Defeat internally, playState ends as Result.
	/// </summary>
	void ChangeState(EPlayState state, string wParam = "", string lParam = "")
	{
		// Entering the current state again does nothing, which keeps duplicate Ready or Play
		// events from repeating side effects.
		if (playState == state)
			return;
		
		switch (state)
		{
		case EPlayState.Ready:
			AutomaticDef.Option.instance.raid.Enter();
			UIWindowManager.Instance.OnShowUIWindow("RaidMain", true);
			Messenger.Broadcast("OnReadyRaidMain", MessengerMode.DONT_REQUIRE_LISTENER);
			break;
			
		case EPlayState.Result:
			battleSystem.IsPlayableBattle = false;
			Time.timeScale = 1F;

			EBattleResultType battleResultType = (EBattleResultType)int.Parse(wParam);

			// Multi mode reports the result to the battle server, and Guild mode ends the raid
			// locally. Any other mode shows rewards on a win or goes through Defeat.
			if (raidInfo.mode == RaidInfo.Mode.Multi)
			{
				NetworkManager.BattleInterface.SendFinishBattle(battleResultType);
			}
			else if (raidInfo.mode == RaidInfo.Mode.Guild)
			{
				battleSystem.RestoreBattleTimeScale();
				battleSystem.IsPlayableBattle = false;
				Messenger<bool>.Broadcast("OnRaidEnd", battleResultType == EBattleResultType.Win, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				if (battleResultType == EBattleResultType.Win)
					UIWindowManager.Instance.OnShowUIWindow("SelectRewardRaid", true);
				else
					ChangeState(EPlayState.Defeat);
			}
		break;
			
		case EPlayState.Win:
			battleSystem.RestoreBattleTimeScale();
			battleSystem.IsPlayableBattle = false;
			Messenger<bool>.Broadcast("OnRaidEnd", true, MessengerMode.DONT_REQUIRE_LISTENER);
		break;
			
		case EPlayState.Defeat:
			battleSystem.RestoreBattleTimeScale();
			battleSystem.IsPlayableBattle = false;
			Messenger<bool>.Broadcast("OnRaidEnd", false, MessengerMode.DONT_REQUIRE_LISTENER);
		break;
			
		case EPlayState.Exit:
			NetworkManager.BattleInterface.BattleServer.Disconnect();
			battleSystem.RestoreBattleTimeScale();
			
			// When already in the lobby, everything below is skipped, but the disconnect and
			// time-scale restore above still happen.
			if (SceneManager.Instance.IsLobby() == false)
			{
				RaidInfo.Mode mode = GameDataManager.Instance.GetRaidInfo().mode;

				// A nonzero navigatedDungeonID selects which raid windows are reserved for
				// disabling, and it sets RestoreSceneWindow true in every mode.
				if (UIMaterialNavigate.navigatedDungeonID != 0)
				{
					if (mode == RaidInfo.Mode.Multi)
					{
						if (AutomaticDef.Option.instance.raid.active && wParam == "defeat")
						{
							UIWindowManager.Instance.AddReservedDisableUIWindow(new string[] { "SelectRaid" });
							// attempt becomes true only when the lowest bit of ignore is clear: an
							// ignore of 2 gives true and 3 gives false.
							AutomaticDef.Option.instance.raid.attempt = (AutomaticDef.Option.instance.raid.ignore & 0x01) <= 0;
						}
					}
					else if (mode == RaidInfo.Mode.Single)
					{
						UIWindowManager.Instance.AddReservedDisableUIWindow(new string[] { "SelectRaid", "Raid", "SingleRaid" });
					}

					UIWindowManager.Instance.RestoreSceneWindow = true;
				}
				else
				{
					if (mode == RaidInfo.Mode.Multi)
					{
						UIWindowManager.Instance.AddReservedDisableUIWindow(new string[] { "SelectRaid" });

						if (AutomaticDef.Option.instance.raid.active && wParam == "defeat")
						{
							AutomaticDef.Option.instance.raid.attempt = (AutomaticDef.Option.instance.raid.ignore & 0x01) <= 0;
						}

						UIWindowManager.Instance.RestoreSceneWindow = true;
					}
					else if (mode == RaidInfo.Mode.Single)
					{
						UIWindowManager.Instance.RestoreSceneWindow = false;
					}
				}

				// A repeat of zero skips this check. With a repeat of 3, the automatic raid stops
				// once current reaches 3.
				if (AutomaticDef.Option.instance.raid.repeat > 0 &&
					AutomaticDef.Option.instance.raid.current >= AutomaticDef.Option.instance.raid.repeat)
				{
					AutomaticDef.Option.instance.raid.Exit();
				}

				if (wParam == "quit")
				{
					AutomaticDef.Option.instance.raid.Exit();
				}

				SceneManager.Instance.ChangeScene("04.Lobby", true);
			}
		break;
			
		case EPlayState.Pause:
			battleSystem.PauseTimeScale();
		break;

		case EPlayState.Play:
			battleSystem.IsPlayableBattle = true;
		break;
		}
		
		playState = state;
	}
	
	void OnPlayRaidChangeState (EPlayState state, string wParam, string lParam)
	{
		ChangeState(state, wParam, lParam);
	}
	
	void OnNetworkCallback_ExitRaid (Hashtable result)
	{
		battleSystem.RestoreBattleTimeScale();
	}
}
