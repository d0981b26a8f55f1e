using System.Collections;
using UnityEngine;

/// <summary>
/// The hero tournament window ("HeroTournament"): the player's rank, trophies and defense
/// parties, the targets the server offers and the parties edited in the character list
/// (SelectEnterCharacter); the server keeps the defence parties for those who challenge the
/// player. A tapped target is challenged in 10.PlayTournament, against his defence parties.
/// </summary>
public class UIHeroTournament : UIManager
{
	/// <summary>
	/// While the ranks are counted anew; once it is over the chat link asks for the reward.
	/// </summary>
	public static bool IsResetHeroTournamentRank;

	public UILabel labelRank;
	public UILabel labelTrophy;
	public UITournamentPartySlot[] defensePartySlots;
	public GameObject[] targetSlots;
	public UISelectEnterCharacter uiSelectEnterCharacter;

	void OnEnable()
	{
		Messenger.AddListener("RefreshPartyInfo", RefreshInfo);
		Messenger.AddListener("OnChangedDeckInfo", OnChangedDeckInfo);
		RefreshInfo();
		NetworkManager.Instance.Call(OnNetworkCallback_GetHeroTournamentTargets, "HeroTournamentService.getHeroTournamentTargets");
	}

	void OnDisable()
	{
		Messenger.RemoveListener("RefreshPartyInfo", RefreshInfo);
		Messenger.RemoveListener("OnChangedDeckInfo", OnChangedDeckInfo);
	}

	/// <summary>
	/// The defence parties go to the server as "keys;keys;keys".
	/// </summary>
	void OnChangedDeckInfo()
	{
		string[] parties = System.Array.ConvertAll(GameDataManager.Instance.GetTouramentInfo().defensePartyInfos,
			p => string.Join(",", System.Array.ConvertAll(System.Array.FindAll(p.charInfos, c => c != null), c => c.Key.ToString())));
		NetworkManager.Instance.Call(OnNetworkCallback_UpdateDefenseParties, "HeroTournamentService.updateDefenseParties", string.Join(";", parties));
	}

	void OnNetworkCallback_UpdateDefenseParties(Hashtable result)
	{
		RefreshInfo();
	}

	void RefreshInfo()
	{
		TournamentInfo info = GameDataManager.Instance.GetTouramentInfo();
		labelRank.text = (info.rank > 0) ? info.rank.ToString() : "-";
		labelTrophy.text = info.accumTrophy.ToString();
		for (int i = 0; i < defensePartySlots.Length && i < info.defensePartyInfos.Length; ++i)
		{
			defensePartySlots[i].Show(info.defensePartyInfos[i]);
		}
	}

	/// <summary>
	/// The player's defence parties as the server keeps them, and one slot a target (labelNickName,
	/// labelRank) with his three defence parties; the slots left over hide.
	/// </summary>
	void OnNetworkCallback_GetHeroTournamentTargets(Hashtable result)
	{
		TournamentInfo info = GameDataManager.Instance.GetTouramentInfo();
		info.rank = (int)(long)result["rank"];
		info.accumTrophy = (int)(long)result["accumTrophy"];
		info.targetInfos.Clear();

		ArrayList defenseParties = (ArrayList)result["defenseParties"];
		for (int p = 0; p < defenseParties.Count && p < info.defensePartyInfos.Length; ++p)
		{
			info.defensePartyInfos[p] = new TournamentInfo.PartyInfo(p);
			foreach (string key in ((string)defenseParties[p]).Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
			{
				CharInfo charInfo = Root.Instance.UserInfo.GetCharInfoByKey(uint.Parse(key));
				if (charInfo != null)
					info.defensePartyInfos[p].AddCharInfo(charInfo);
			}
		}

		ArrayList targets = (ArrayList)result["targets"];
		for (int i = 0; i < targetSlots.Length; ++i)
		{
			targetSlots[i].SetActive(i < targets.Count);
			if (i >= targets.Count)
				continue;

			Hashtable row = (Hashtable)targets[i];
			TournamentInfo.TargetInfo target = new TournamentInfo.TargetInfo();
			target.userKey = (uint)(long)row["userKey"];
			target.rank = (int)(long)row["rank"];
			ArrayList parties = (ArrayList)row["parties"];
			for (int p = 0; p < target.partyInfos.Length && p < parties.Count; ++p)
			{
				foreach (Hashtable character in (ArrayList)parties[p])
				{
					CharInfo charInfo = new CharInfo(uint.Parse((string)character["characterKey"]), uint.Parse((string)character["characterID"]));
					GameHelper.SetCharInfoByHashtable(charInfo, character);
					target.partyInfos[p].AddCharInfo(charInfo);
				}
			}
			info.targetInfos.Add(target);

			GetLabel("NickName", targetSlots[i]).text = (string)row["nickname"];
			GetLabel("Rank", targetSlots[i]).text = target.rank.ToString();
		}
		RefreshInfo();
	}

	/// <summary>
	/// Offense/Party0-2 and Defense/Party0-2: the character list fills that party.
	/// </summary>
	void OnClickParty(GameObject go)
	{
		UISelectEnterCharacter.PopupType type = (go.transform.parent.name == "Offense") ? UISelectEnterCharacter.PopupType.OffecseDeck : UISelectEnterCharacter.PopupType.DefenceDeck;
		uiSelectEnterCharacter.gameObject.SetActive(true);
		uiSelectEnterCharacter.Set(type, int.Parse(go.name.Substring(go.name.Length - 1)));
	}

	void OnClickClose(GameObject go)
	{
		uiSelectEnterCharacter.gameObject.SetActive(false);
	}

	void OnClickTarget(GameObject go)
	{
		GameDataManager.Instance.GetTouramentInfo().targetIndex = System.Array.IndexOf(targetSlots, go);
		SceneManager.Instance.ChangeScene("10.PlayTournament", true);
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
