using UnityEngine;
using System.Collections;

/// <summary>
/// The battle window of the play UI ("BattleMain"; the raid, siege and tournament windows build on
/// it): when the scene says it is ready, it shows "Ready" for the ready time, then wakes the battle
/// system, readies the actors and starts the battle; meanwhile it shows the play time.
/// </summary>
public class UIBattleMain : UIManager
{
	public XSUIState state;
	public UILabel labelTime;
	public float readyTime = 2f;

	protected virtual string ReadyMessage
	{
		get { return "OnReadyBattleMain"; }
	}

	protected virtual void OnEnable()
	{
		Messenger.AddListener(ReadyMessage, OnReadyMain);
	}

	protected virtual void OnDisable()
	{
		Messenger.RemoveListener(ReadyMessage, OnReadyMain);
	}

	protected virtual void OnReadyMain()
	{
		StartCoroutine(ReadySequence());
	}

	/// <summary>
	/// The scene turns its battle system off right after the ready message, so it is woken only
	/// after the wait.
	/// </summary>
	IEnumerator ReadySequence()
	{
		state.SetActive("Ready");

		yield return new WaitForSeconds(readyTime);

		Messenger.Broadcast("OnEnableBattleSystem", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnReadyBattle", MessengerMode.DONT_REQUIRE_LISTENER);

		state.SetActive("Play");
		OnStartPlay();
	}

	protected virtual void OnStartPlay()
	{
		Messenger.Broadcast("OnStartBattle", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void Update()
	{
		if (BattleSystem.Instance != null)
			labelTime.text = ((int)BattleSystem.Instance.BattlePlayTime).ToString();
	}
}
