/*
 * Runs a siege battle scene. Start releases unused assets, loads the play UI, resets the current
 * BattleInfo and builds the battle system from its ID, then leaves the system inactive until an
 * enable message arrives. After that, Messenger events subscribed in OnEnable drive ChangeState,
 * which toggles the pause and play flags together with the time scale, shows the result window, or
 * returns to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class PlaySiege : MonoBehaviour
{
	public string[] allyInfos;
	public string[] enemyInfos;

	protected BattleInfo battleInfo;
	
	public BattleSystemSiege battleSystem;

	public enum EPlayState
	{
		Pause,
		Ready,
		Play,
		Result,
		Exit,
	}
	/// <summary>
	/// Starts as Pause, the enum's first member, until ChangeState runs.
	/// </summary>
	protected EPlayState playState;

	protected UIManager commonUIManager;
	

	void Awake ()
	{
		Debug.Log("PlaySiege.Awake()");
	}
	
	void OnEnable()
	{
		Messenger<EPlayState, string, string>.	AddListener("OnPlaySiegeChangeState", OnPlaySiegeChangeState);
		
		Messenger.		AddListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.		AddListener("CompletedLoadingUI", CompletedLoadingUI);

		Messenger.		AddListener("OnReadyBattle", OnReadyBattle);
		Messenger.		AddListener("OnStartBattle", OnStartBattle);
	}
	
	void OnDisable()
	{
		Messenger<EPlayState, string, string>.	RemoveListener("OnPlaySiegeChangeState", OnPlaySiegeChangeState);
		
		Messenger.			RemoveListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.			RemoveListener("CompletedLoadingUI", CompletedLoadingUI);

		Messenger.			RemoveListener("OnReadyBattle", OnReadyBattle);
		Messenger.			RemoveListener("OnStartBattle", OnStartBattle);
	}

	IEnumerator Start ()
	{
		// Unused assets are released and a garbage collection forced before any battle content
		// loads.
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		Debug.Log("PlaySiege.Start()");

		while (Root.Instance.CommonUIManager == null) yield return null;
		commonUIManager = Root.Instance.CommonUIManager;

		yield return StartCoroutine(SceneManager.Instance.LoadPlayUI());

		if (SceneManager.HasError.Length > 0)
			yield break;

		battleInfo = GameDataManager.Instance.GetBattleInfo();
		// The shared BattleInfo is reset before its ID is used to build the battle system.
		battleInfo.Reset();

		yield return StartCoroutine(battleSystem.CreateBattleSystem(battleInfo.ID));
		
		battleSystem.gameObject.SetActive(false);

		Messenger.Broadcast("OnLoadedSceneObject", MessengerMode.DONT_REQUIRE_LISTENER);
	}



	void OnReadyBattle ()
	{
		battleSystem.OnReadyBattleActors();
	}

	void OnStartBattle ()
	{
		battleSystem.OnStartBattleActors();
	}

	void OnClearWave ()
	{
	}
	
	void CompletedLoadingUI()
	{
		ChangeState(EPlayState.Ready);
	}

	void OnEnableBattleSystem ()
	{
		battleSystem.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// There is no same-state check, so entering a state again reruns its effects; wParam and
	/// lParam are accepted but not used.
	/// </summary>
	void ChangeState(EPlayState state, string wParam = "", string lParam = "")
	{
		switch (state)
		{
		case EPlayState.Ready:
			UIWindowManager.Instance.OnShowUIWindow("SiegeMain", true);
			Messenger.Broadcast("OnReadyBattleMain", MessengerMode.DONT_REQUIRE_LISTENER);
			break;
		case EPlayState.Result:
		{
			DeviceHelper.OnVibrate();
			
			battleSystem.SetDefaultTimeScale();
			battleSystem.IsPlayableBattle = false;
			
			UIWindowManager.Instance.OnShowUIWindow("SiegeResult", true);
		}
		break;
		case EPlayState.Play:
			// Play and Pause set IsPlayableBattle and IsPauseBattle to opposite values, paired
			// with restoring or pausing the time scale.
			battleSystem.IsPauseBattle = false;
			battleSystem.IsPlayableBattle = true;
			battleSystem.RestoreBattleTimeScale();
		break;
		case EPlayState.Pause:
			battleSystem.IsPlayableBattle = false;
			battleSystem.IsPauseBattle = true;
			battleSystem.PauseTimeScale();

			Debug.LogError(" TimeHelper.timeScaleForIgnore ");
		break;
		case EPlayState.Exit:
			// The time scale is set back to its default before the scene change.
			battleSystem.SetDefaultTimeScale();
			SceneManager.Instance.ChangeScene("04.Lobby", true);
		break;
		}
		
		playState = state;
	}
	
	void OnPlaySiegeChangeState (EPlayState state, string wParam, string lParam)
	{
		ChangeState(state, wParam, lParam);
	}
}
