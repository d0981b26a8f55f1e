using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The ally window ("Ally"): the player's allies, the requests sent to him and the recommended
/// players, one tab each. An ally's item opens the common ally popup (AllyRequest), where he is
/// asked or accepted.
/// </summary>
public class UIAlly : UIManager
{
	public enum Tab
	{
		My,
		Request,
		Recommend,
	}

	public XSUIList listAlly;

	private Tab currentTab = Tab.My;
	private Tab reservedTab = Tab.My;
	private AllyInfo acceptedAlly;

	void OnEnable()
	{
		SetAllyTab(Tab.My);
	}

	/// <summary>
	/// The recommended players are asked for first; the tab shows when they come.
	/// </summary>
	public void SetReservationTab(Tab tab)
	{
		reservedTab = tab;
		NetworkManager.Instance.Call(OnNetworkCallback_GetRecommandedMercenaries, "UserService.getRecommandedMercenaries");
	}

	void OnNetworkCallback_GetRecommandedMercenaries(Hashtable result)
	{
		Root.Instance.UserInfo.SettingRecommendPlayer((ArrayList)result["mercenaries"]);
		SetAllyTab(reservedTab);
	}

	/// <summary>
	/// One item an ally, named after his user key; its state shows the tab.
	/// </summary>
	public void SetAllyTab(Tab tab)
	{
		currentTab = tab;

		List<AllyInfo> allies;
		if (tab == Tab.My)
			allies = Root.Instance.UserInfo.GetMyAllyList();
		else if (tab == Tab.Request)
			allies = Root.Instance.UserInfo.GetRequestAllyList(EAllyStateType.WaittingForAccept);
		else
			allies = Root.Instance.UserInfo.sortedAllyListByTitleAndWithPlay.Select(p => p.Value).Where(a => a.AllyInfoType == AllyInfo.AllyType.RECOMMEND).ToList();

		listAlly.ClearItems();
		foreach (AllyInfo ally in allies)
		{
			UIAllyItem item = listAlly.AddItem(ally.Key.ToString(), gameObject).GetComponent<UIAllyItem>();
			item.uiState.SetActive(tab.ToString());
			item.labelAllyName.text = ally.Nickname;
			item.labelLastDate.text = TimeHelper.GetDiffTimeFromCurrentTimeAndGetString(ally.LoginTime) + " " + Localization.instance.Get("BEFORE");
			item.labelArenaTitle.text = Localization.instance.Get("ARENA_" + ((EArenaTitle)ally.arenaTitle).ToString());
			item.spriteArenaTitle.spriteName = "Rank_" + ally.arenaTitle.ToString("D2");

			CharInfo leader = ally.GetDeck().GetCharInfo(0);
			if (leader != null)
			{
				UIManagerHelper.SetCharacterFrameLow(item.characterFrame.gameObject, leader, true, false, false);
			}
		}
	}

	/// <summary>
	/// The tab buttons are named after their Tab.
	/// </summary>
	void OnClickTab(GameObject go)
	{
		Tab tab = (Tab)System.Enum.Parse(typeof(Tab), go.name);
		if (tab == Tab.Recommend)
			SetReservationTab(tab);
		else
			SetAllyTab(tab);
	}

	void OnClickAllyItem(GameObject go)
	{
		AllyInfo ally = Root.Instance.UserInfo.GetAlly(uint.Parse(NGUITools.FindInParents<UIAllyItem>(go).name));
		if (ally == null)
			return;

		UIAllyRequest allyRequest = Root.Instance.CommonUIManager.GetControlGameObject("AllyRequest", null).GetComponent<UIAllyRequest>();
		allyRequest.AllyInfo = ally;
		allyRequest.gameObject.SetActive(true);
	}

	/// <summary>
	/// Ally points go to an ally with a message, written in the common message popup.
	/// </summary>
	void OnClickSendAllyPoint(GameObject go)
	{
		UIMessage message = Root.Instance.CommonUIManager.GetControlGameObject("Message", null).GetComponent<UIMessage>();
		message.allyInfo = Root.Instance.UserInfo.GetAlly(uint.Parse(NGUITools.FindInParents<UIAllyItem>(go).name));
		message.popupType = UIMessage.PopupType.send;
		message.gameObject.SetActive(true);
	}

	/// <summary>
	/// A request is accepted by asking him back; the server makes both allies at once.
	/// </summary>
	void OnClickAccept(GameObject go)
	{
		acceptedAlly = Root.Instance.UserInfo.GetAlly(uint.Parse(NGUITools.FindInParents<UIAllyItem>(go).name));
		NetworkManager.Instance.Call(OnNetworkCallback_ApplyAlly, "AllyService.applyAlly", acceptedAlly.Key);
	}

	void OnNetworkCallback_ApplyAlly(Hashtable result)
	{
		acceptedAlly.State = EAllyStateType.Allied;
		AllyInfo.newLableCount = Root.Instance.UserInfo.GetRequestAllyList(EAllyStateType.WaittingForAccept).Count;
		Messenger.Broadcast("RefreshButtonMenuNotice", MessengerMode.DONT_REQUIRE_LISTENER);
		MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ALLY_APPLIED", "CONFIRM", null);
		SetAllyTab(currentTab);
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}
}
