using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Drives one dungeon battle (10.PlayWaveBattle): loads the play UI and the battle of the entered
/// dungeon, starts it when the battle window is ready, and at the end opens the reward chest game
/// after a win, or the defeat advice after a loss and then returns to the lobby.
/// </summary>
public class PlayWaveBattle : MonoBehaviour
{
	public BattleSystem battleSystem;

	protected BattleInfo battleInfo;

	void OnEnable()
	{
		Messenger.AddListener("CompletedLoadingUI", CompletedLoadingUI);
		Messenger.AddListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.AddListener("OnReadyBattle", OnReadyBattle);
		Messenger.AddListener("OnStartBattle", OnStartBattle);
		Messenger<EBattleResultType>.AddListener("OnFinishBattle", OnFinishBattle);
	}

	void OnDisable()
	{
		Messenger.RemoveListener("CompletedLoadingUI", CompletedLoadingUI);
		Messenger.RemoveListener("OnEnableBattleSystem", OnEnableBattleSystem);
		Messenger.RemoveListener("OnReadyBattle", OnReadyBattle);
		Messenger.RemoveListener("OnStartBattle", OnStartBattle);
		Messenger<EBattleResultType>.RemoveListener("OnFinishBattle", OnFinishBattle);
	}

	IEnumerator Start()
	{
		Debug.Log(GetType() + ".Start()");

		while (Root.Instance.CommonUIManager == null) yield return null;

		yield return StartCoroutine(SceneManager.Instance.LoadPlayUI());

		if (SceneManager.HasError.Length > 0)
			yield break;

		battleInfo = GameDataManager.Instance.GetBattleInfo();
		yield return StartCoroutine(CreateBattleSystem());

		// Kept inactive until the battle window sends "OnEnableBattleSystem".
		battleSystem.ForceChangeStateAll("Ready");
		battleSystem.gameObject.SetActive(false);

		yield return StartCoroutine(PlayBossScript(true));
		Messenger.Broadcast("OnLoadedSceneObject", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected virtual IEnumerator CreateBattleSystem()
	{
		return battleSystem.CreateBattleSystem(battleInfo.ID, battleInfo.AllyInfo);
	}

	void CompletedLoadingUI()
	{
		UIWindowManager.Instance.OnShowUIWindow("BattleMain", true);
		Messenger.Broadcast("OnReadyBattleMain", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnEnableBattleSystem()
	{
		battleSystem.gameObject.SetActive(true);
	}

	void OnReadyBattle()
	{
		battleSystem.OnReadyBattleActors();
	}

	void OnStartBattle()
	{
		battleSystem.OnStartBattleActors();
		battleSystem.IsPlayableBattle = true;
	}

	protected virtual void OnFinishBattle(EBattleResultType battleResultType)
	{
		battleSystem.IsPlayableBattle = false;
		battleSystem.RestoreBattleTimeScale();

		if (battleResultType == EBattleResultType.Win)
			OnWin();
		else
			StartCoroutine(OnDefeat());
	}

	/// <summary>
	/// Three stars when no ally fell, one less for each that did, at least one.
	/// </summary>
	protected virtual void OnWin()
	{
		battleInfo.resultRatingPoint = Mathf.Max(1, 3 - battleSystem.DeadAllyCount);
		SetRewards();

		StartCoroutine(ShowRewardShellGame());
	}

	IEnumerator ShowRewardShellGame()
	{
		yield return StartCoroutine(PlayBossScript(false));
		UIWindowManager.Instance.OnShowUIWindow("RewardShellGame", true);
	}

	/// <summary>
	/// The boss dialogue of the dungeon, before the fight or after a win, in the scenario scene that
	/// the story replay uses; waits until it has been read.
	/// </summary>
	IEnumerator PlayBossScript(bool isStartScript)
	{
		uint scriptID = GameHelper.GetShowBossEventScriptID(battleInfo.ID, isStartScript);
		if (scriptID == 0)
			yield break;

		ScenarioRoot.scenarioEnumID = new List<string> { DataLocalization.GetEnumIDByID(scriptID) };
		yield return StartCoroutine(SceneManager.Instance.LoadScenario());
		while (FindObjectOfType(typeof(ScenarioRoot)) != null)
			yield return null;
	}

	/// <summary>
	/// The waves' gold, then the chests of the reward game: what the server drew from the reward
	/// rows on entering, then what those rows could have given instead, then the clear gold, three in all.
	/// </summary>
	void SetRewards()
	{
		battleInfo.AddWaveClearGold();
		List<string> rewards = GameDataManager.Instance.dropInfos.Where(d => !BattleInfo.IsMonsterDrop(d)).Select(d => d.Substring(d.IndexOf(',') + 1)).ToList();
		foreach (DataDropInfo row in DataDropInfo.GetDicDataDropInfo().Values.Where(r => r.GetTYPE() == 8 && r.GetDUNGEON_ID().GetID() == battleInfo.ID))
		{
			foreach (string[] value in row.GetRANDOM_VALUE().Split(';').Select(v => v.Split(',')))
				rewards.Add(GameHelper.GetItemIDByEnumID(value[0]) + "," + value[1]);
		}
		rewards = rewards.Distinct().ToList();
		while (rewards.Count < 3)
			rewards.Add(battleInfo.GetTotalClearGold() + ",0");

		foreach (string[] reward in rewards.Take(3).Select(r => r.Split(',')))
			battleInfo.AddBattleResultReward(uint.Parse(reward[0]), int.Parse(reward[1]));
	}

	/// <summary>
	/// Back to the lobby once the player has closed the advice.
	/// </summary>
	IEnumerator OnDefeat()
	{
		SettingPrefs.Instance.DEFEAT_POPUP_INDEX = UIDefeatPopup.GetIndex(Root.Instance.UserInfo.GetCurrentDeckInfo());
		UIWindow popup = UIWindowManager.Instance.OnShowUIWindow("DefeatPopup", true);
		while (popup.gameObject.activeSelf)
			yield return null;

		Exit();
	}

	/// <summary>
	/// The lobby opens the windows it had when the battle was entered.
	/// </summary>
	protected void Exit()
	{
		UIWindowManager.Instance.RestoreSceneWindow = true;
		SceneManager.Instance.ChangeScene("04.Lobby", true);
	}
}
