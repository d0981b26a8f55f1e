using UnityEngine;
using System.Collections;

/// <summary>
/// The raid's battle window ("RaidMain"): a multi raid starts when the battle server passes on the
/// play signal of the party; a raid that ends shows the defeat advice if lost, then goes back to
/// the lobby.
/// </summary>
public class UIRaidMain : UIBattleMain
{
	public UILabel labelDungeonName;

	protected override string ReadyMessage
	{
		get { return "OnReadyRaidMain"; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Messenger.AddListener("OnPlayBattle", OnPlayBattle);
		Messenger<bool>.AddListener("OnRaidEnd", OnRaidEnd);

		DataDungeon dungeon = DataDungeon.GetByID((uint)GameDataManager.Instance.GetRaidInfo().dungeonID);
		labelDungeonName.text = (dungeon != null) ? dungeon.GetNAME() : string.Empty;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Messenger.RemoveListener("OnPlayBattle", OnPlayBattle);
		Messenger<bool>.RemoveListener("OnRaidEnd", OnRaidEnd);
	}

	/// <summary>
	/// Without a battle server to send the signal to, the raid starts at once.
	/// </summary>
	protected override void OnStartPlay()
	{
		if (GameDataManager.Instance.GetRaidInfo().mode != RaidInfo.Mode.Multi || !NetworkManager.BattleInterface.SendPlayBattle())
			base.OnStartPlay();
	}

	void OnPlayBattle()
	{
		base.OnStartPlay();
	}

	void OnRaidEnd(bool isWin)
	{
		StartCoroutine(ExitRaid(isWin));
	}

	IEnumerator ExitRaid(bool isWin)
	{
		if (!isWin)
		{
			UIWindow popup = UIWindowManager.Instance.OnShowUIWindow("DefeatPopup", true);
			while (popup.gameObject.activeSelf)
				yield return null;
		}

		Messenger<PlayRaid.EPlayState, string, string>.Broadcast("OnPlayRaidChangeState", PlayRaid.EPlayState.Exit, isWin ? string.Empty : "defeat", string.Empty);
	}
}
