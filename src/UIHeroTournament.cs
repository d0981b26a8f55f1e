using UnityEngine;

/// <summary>
/// The hero tournament window ("HeroTournament"): the player's rank, trophies and defense
/// parties.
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

	void OnEnable()
	{
		TournamentInfo info = GameDataManager.Instance.GetTouramentInfo();
		labelRank.text = (info.rank > 0) ? info.rank.ToString() : "-";
		labelTrophy.text = info.accumTrophy.ToString();
		for (int i = 0; i < defensePartySlots.Length && i < info.defensePartyInfos.Length; ++i)
		{
			defensePartySlots[i].Show(info.defensePartyInfos[i]);
		}
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
