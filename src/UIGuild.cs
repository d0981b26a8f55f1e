using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GuildDef;

/// <summary>
/// The guild window ("Guild"): the player's guild, or the one of the user visited, with its
/// members; the state page tells which, or that there is no guild.
/// </summary>
public class UIGuild : UIManager
{
	public enum State
	{
		None,
		Member,
		ToVisit,
	}

	public static UIGuild instance;

	public XSUIState state;
	public UILabel labelName;
	public XSUIList listMember;

	public State CurrentState { get; private set; }
	public View CurrentView { get; private set; }

	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void OnEnable()
	{
		CurrentView = View.Member;
		if (Root.IsVisitUser)
		{
			Refresh(State.ToVisit);
		}
		else
		{
			NetworkManager.Instance.Call(OnNetworkCallback_GetGuildByUserKey, "GuildService.getGuildByUserKey", Root.Instance.UserInfo.Key);
		}
	}

	void OnNetworkCallback_GetGuildByUserKey(Hashtable result)
	{
		Guild.instance = (result["guild"] != null) ? new Guild((Hashtable)result["guild"]) : null;
		Refresh(State.Member);
	}

	/// <summary>
	/// One item a member, named after his user key, sorted as the page sorts.
	/// </summary>
	void Refresh(State newState)
	{
		CurrentState = (Guild.instance == null) ? State.None : newState;
		state.SetActive(CurrentState.ToString());
		listMember.ClearItems();
		if (Guild.instance == null)
			return;

		labelName.text = Guild.instance.name;
		List<Member> members = new List<Member>(Guild.instance.members);
		Align.Sort(ref members);
		foreach (Member member in members)
		{
			GameObject item = listMember.AddItem(member.key.ToString());
			GetLabel("NickName", item).text = member.nickName;
			GetLabel("Level", item).text = GameHelper.GetUserLevel(member.exp).ToString();
		}
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
