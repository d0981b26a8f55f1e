using System.Collections;
using UnityEngine;

/// <summary>
/// The arena's weekly rank: the player's place among all users and his arena points.
/// </summary>
public class UIArenaRank : MonoBehaviour
{
	public UILabel labelRank;
	public UILabel labelUserCount;
	public UILabel labelArenaPoint;

	void OnEnable()
	{
		NetworkManager.Instance.Call(OnNetworkCallback_GetArenaInfo, "ArenaService.getMyArenaInfo");
	}

	void OnNetworkCallback_GetArenaInfo(Hashtable result)
	{
		// Without a match this week the player has no rank yet.
		bool isRanked = result["myRankInfo"] != null;
		labelRank.text = isRanked ? ((long)result["myRank"]).ToString() : "-";
		labelUserCount.text = ((long)result["allUserCount"]).ToString();
		labelArenaPoint.text = isRanked ? new ArenaUserInfo((Hashtable)result["myRankInfo"], false).arenaPoint.ToString() : "0";
	}

	void OnClickClose(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
