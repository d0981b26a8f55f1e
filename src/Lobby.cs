using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby scene ("[Scene] Lobby"): the player's own lobby, or another user's while visiting,
/// until the player comes back. It keeps the textures downloaded in the lobby by address.
/// </summary>
public class Lobby : FSM<Lobby.State>
{
	public enum State
	{
		LOBBY,
		VISIT,
	}

	public Dictionary<string, Texture> dicTex = new Dictionary<string, Texture>();

	UserInfo myUserInfo;
	int myNewLableCount;

	void OnEnable()
	{
		Messenger<uint>.AddListener("OnVisitUser", OnVisitUser);
		Messenger<string, Texture2D>.AddListener("CompleteDownloadTexture", OnCompleteDownloadTexture);
		Messenger<List<CharInfo>, bool>.AddListener("OnSummonNewCharacter", OnSummonNewCharacter);
		Messenger<List<InvenItem>, bool>.AddListener("OnSummonNewItem", OnSummonNewItem);
		StartFSM();
	}

	void OnDisable()
	{
		Messenger<uint>.RemoveListener("OnVisitUser", OnVisitUser);
		Messenger<string, Texture2D>.RemoveListener("CompleteDownloadTexture", OnCompleteDownloadTexture);
		Messenger<List<CharInfo>, bool>.RemoveListener("OnSummonNewCharacter", OnSummonNewCharacter);
		Messenger<List<InvenItem>, bool>.RemoveListener("OnSummonNewItem", OnSummonNewItem);
		EndFSM();
		EndVisit();
	}

	void OnVisitUser(uint userKey)
	{
		Root.VisitUserKey = userKey;
		ChangeState(State.VISIT, true);
	}

	void OnCompleteDownloadTexture(string url, Texture2D tex)
	{
		dicTex[url] = tex;
	}

	/// <summary>
	/// A draw from the shop plays in the summon window, on top of the shop.
	/// </summary>
	void OnSummonNewCharacter(List<CharInfo> list, bool isFixedGacha)
	{
		UIWindowManager.Instance.OnShowUIWindow("SummonSequence").GetComponent<UISummonSequence>().Summon(list, isFixedGacha);
	}

	void OnSummonNewItem(List<InvenItem> list, bool isFixedGacha)
	{
		UIWindowManager.Instance.OnShowUIWindow("SummonSequence").GetComponent<UISummonSequence>().Summon(list, isFixedGacha);
	}

	IEnumerator OnState_LOBBY()
	{
		// One frame for the window manager to open the windows kept for this scene.
		yield return null;

		if (Root.IsVisitUser)
		{
			EndVisit();
			ShowLobbyMain();
		}
		else if (string.IsNullOrEmpty(UIWindowManager.Instance.topWindowName))
		{
			UIWindowManager.Instance.OnShowUIWindow("LobbyMain");
		}
	}

	IEnumerator OnState_VISIT()
	{
		NetworkManager.Instance.Call(OnNetworkCallback_VisitUser, "UserService.visitUser", Root.VisitUserKey);
		yield break;
	}

	/// <summary>
	/// The visited user's record, characters, items and decks stand in for the player's; the player
	/// stays the one who talks to the servers, with their own allies.
	/// </summary>
	void OnNetworkCallback_VisitUser(Hashtable result)
	{
		if (!Root.IsVisitUser)
		{
			myUserInfo = Root.Instance.UserInfo;
			myNewLableCount = CharInfo.newLableCount;
		}

		UserInfo visit = new UserInfo((Hashtable)result["user"]);
		visit.SettingCharacterInfos((ArrayList)result["characters"]);
		visit.SettingEquipItems((ArrayList)result["equipItems"]);
		visit.SettingDeckInfos((ArrayList)result["decks"]);
		visit.Key = myUserInfo.Key;
		visit.SavedMyInfos = myUserInfo.SavedMyInfos;
		visit.MaxAllyCount = myUserInfo.MaxAllyCount;
		CopyAllies(myUserInfo, visit);

		Root.Instance.UserInfo = visit;
		Root.IsVisitUser = true;
		ShowLobbyMain();
	}

	/// <summary>
	/// The player's own user info comes back, with the allies asked for while visiting.
	/// </summary>
	void EndVisit()
	{
		if (!Root.IsVisitUser)
			return;

		CopyAllies(Root.Instance.UserInfo, myUserInfo);
		Root.Instance.UserInfo = myUserInfo;
		CharInfo.newLableCount = myNewLableCount;
		Root.IsVisitUser = false;
		Root.VisitUserKey = 0;
	}

	static void CopyAllies(UserInfo from, UserInfo to)
	{
		foreach (EAllyStateType state in Enum.GetValues(typeof(EAllyStateType)))
		{
			foreach (AllyInfo ally in from.GetRequestAllyList(state))
			{
				to.AddAlly(ally);
			}
		}
	}

	void ShowLobbyMain()
	{
		UIWindowManager.Instance.OnHideAllWindow();
		UIWindowManager.Instance.OnShowUIWindow("LobbyMain");
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnBuildLobbyDeckList", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
