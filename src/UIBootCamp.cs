/*
 * Shows the boot camp window, with attendance rewards in one scrolling list and missions split
 * across seven level tabs. Each OnEnable reads the user's BOOTCAMP completions. It puts attendance
 * entries into listAttendance and files each mission under the attendance entry that opens it. It
 * then derives the reached level, which decides the enabled tabs and the selected one. SetAllyTab
 * checks a tab against that level and calls BuildFriendList, whose panel calls
 * OnRefreshItemMission for each visible line. OnDisable empties the lists so the next OnEnable
 * refills them without duplicates, while currentTab survives so the same tab reopens.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
/**
* @file 	UIBootCamp.cs
* @brief	부트캠프 창
*/

public class UIBootCamp : FSM<UIBootCamp.State>
{
	public enum State
	{
		Idle,
	}

	public enum Tab
	{
		LV0,
		LV1,
		LV2,
		LV3,
		LV4,
		LV5,
		LV6,
		CNT,
	}

	private List<CompletionInfo> listAttendance;
	/// <summary>
	/// Indexed by Tab value; bucket i holds the missions opened by the attendance entry at position
	/// i of listAttendance.
	/// </summary>
	private List<CompletionInfo>[] listMission;

	private Tab currentTab = Tab.CNT;

	public XSUIDraggablePanelInventory panelListAttendance;
	public XSUIDraggablePanelInventory[] panelListMission;

	public UIGrid panelGridAttendance;
	public UIGrid[] panelGridMission;

	public UICheckbox[] tab;
	public UILabel[] labelTab;
	public XSUIState uiState;

	public UILabel labelTitle;
	public GameObject packageToolTip;


	IEnumerator OnState_Idle()
	{
		while (IsNotChangedState)
		{
			yield return null;
		}
	}

	void Awake()
	{
		base.Awake();

		listAttendance = new List<CompletionInfo>();

		listMission = new List<CompletionInfo>[(int)Tab.CNT];
		for(int i = 0; i < listMission.Length; i++) {
			listMission[i] = new List<CompletionInfo>();
		}

		labelTitle.text = string.Format(Localization.Localize("UI_LABEL_BOOT_CAMP_TITLE_ATTENDANCE"), 14);		
	}

	void OnEnable()
	{
		StartFSM();

		List<CompletionInfo> category = Root.Instance.UserInfo.GetCompletionByCategory((int)ECompletionCategory.BOOTCAMP);

		if(category != null) {
			for(int i = 0; i < category.Count; i++) {
				if(category[i].type == (int)ECompletionType.ATTENDANCE) {
					listAttendance.Add(category[i]);
				} else { 
					DataCompletion dataCompletion = category[i].dataCompletion;

					// A mission is matched by comparing its opening achievement's ID with each
					// attendance ID already collected, and the match's position j picks the
					// bucket. A mission with no opening achievement, or whose ID matches no
					// attendance entry added before it in the category, is not listed.
					if(dataCompletion != null && dataCompletion.GetOPEN_ACHIEVEMENT_ID() != null) {
						for(int j = 0; j < listAttendance.Count; j++) {
							if(listAttendance[j].id == dataCompletion.GetOPEN_ACHIEVEMENT_ID().GetID()) {
								listMission[j].Add(category[i]);
							}
						}				
					}
				}
			}
		}

		int lv = (int)GetAttendanceLV();

		// Tab i is clickable only when i is at or below the reached level; level LV2 enables tabs
		// 0 to 2 and disables the rest.
		for(int i = 0; i < tab.Length; i++) {
			if(lv < i) {
				tab[i].enabled = false;
			} else {
				tab[i].enabled = true;
			}
		}

		panelListAttendance.BuildInventory(listAttendance.Count, OnRefreshItemAttendance, gameObject, null, null, listAttendance.Count - 9);


		// The first opening selects the reached level. Later openings reset currentTab to CNT
		// first, so SetAllyTab's unchanged-tab check does not skip rebuilding from the refilled
		// lists.
		if (currentTab == Tab.CNT) {
			SetAllyTab(GetAttendanceLV());
		} else {
			Tab tmp = currentTab;
			currentTab = Tab.CNT;
			SetAllyTab(tmp);
		}
	}

	void OnDisable()
	{
		EndFSM();

		listAttendance.Clear();
		for(int i = 0; i < listMission.Length; i++) {
			listMission[i].Clear();
		}

		GC.Collect();
	}

	/// <summary>
	/// Returns the highest position in listAttendance whose count has reached its required COUNT,
	/// so a gap does not lower the level: if entries 0, 1 and 4 are complete the result is LV4.
	/// With none complete it is LV0, and a position of 7 or more is capped at LV6.
	/// </summary>
	Tab GetAttendanceLV()
	{
		int max = 0;

		for (int i = 0; i < listAttendance.Count; i++) {
			if (listAttendance[i].count >= listAttendance[i].dataCompletion.GetCOUNT()) {
				max = i;
			}
		}

		if (max >= (int)Tab.CNT) {
			return Tab.LV6;
		}

		return (Tab)max;
	}

	/// <summary>
	/// Switches only when the tab differs from the current one or force is set. A tab above the
	/// reached attendance level shows a notice and leaves currentTab unchanged.
	/// </summary>
	void SetAllyTab(Tab tab, bool force = false)
	{
		if (currentTab != tab || force) {
			if (tab > GetAttendanceLV()) {
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", Localization.Localize("UI_LABEL_BOOT_CAMP_NOTICE"), "CONFIRM", null, string.Empty);
				return;
			}

			currentTab = tab;
			
			this.tab[(int)currentTab].isChecked = true;
			uiState.SetActive(currentTab.ToString());

			BuildFriendList(currentTab);
		}
	}

	/// <summary>
	/// Rewrites every tab label, not just the selected one, then fills the mission panel of
	/// currentTab, which SetAllyTab has just set.
	/// </summary>
	void BuildFriendList(Tab tab)
	{
		for(int i = 0; i < listMission.Length; i++) {
			string labelTitle = "UI_LABEL_BOOT_CAMP_MISSION_LV" + i;

			if (listMission[i].Count > 0) {
				int cnt = 0;

				for(int j = 0; j < listMission[i].Count; j++) {
					if(listMission[i][j].count >= listMission[i][j].dataCompletion.GetCOUNT()) {
						cnt++;
					}
				}

				if(labelTab[i] != null) {
					// The label is the localized level title plus completed over total; 2 of 5
					// missions at their COUNT gives "(2/5)" on a second line.
					labelTab[i].text = Localization.Localize(labelTitle) + "\n(" + cnt + "/" + listMission[i].Count + ")";
				}
			} else {
				if(labelTab[i] != null) {
					labelTab[i].text = Localization.Localize(labelTitle);
				}
			}
		}

		panelListMission[(int)currentTab].BuildInventory(listMission[(int)currentTab].Count, OnRefreshItemMission, gameObject, null, null, 2);
	}

	/// <summary>
	/// 패널 라인 갱신
	/// </summary>
	/// <param name="line"></param>
	void OnRefreshItemAttendance(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++) {
			int idx = line.idx * line.go.Length + i;

			if (idx < listAttendance.Count) {
				UIBootCampItem item = line.go[i].GetComponent<UIBootCampItem>();

				if(item != null) {
					item.RefreshBootCampItem(listAttendance[idx], UIBootCampItem.eType.Attendance);
				}

				line.go[i].SetActive(true);
			} else {
				line.go[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// 패널 라인 갱신
	/// </summary>
	/// <param name="line"></param>
	void OnRefreshItemMission(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++) {
			int idx = line.idx * line.go.Length + i;

			if (idx < listMission[(int)currentTab].Count) {
				UIBootCampItem item = line.go[i].GetComponent<UIBootCampItem>();

				if(item != null) {
					item.RefreshBootCampItem(listMission[(int)currentTab][idx], UIBootCampItem.eType.Mission);
				}
				
				XSUIState state = line.go[i].transform.FindChild("State").GetComponent<XSUIState>();

				if(state != null) {
					state.SetActive(((ECompletionType)listMission[(int)currentTab][idx].type).ToString());
				}

				line.go[i].SetActive(true);
			} else {
				line.go[i].SetActive(false);
			}
		}
	}

	void OnClickTabLV0(GameObject go)
	{
		SetAllyTab(Tab.LV0);
	}

	void OnClickTabLV1(GameObject go)
	{
		SetAllyTab(Tab.LV1);
	}

	void OnClickTabLV2(GameObject go)
	{
		SetAllyTab(Tab.LV2);
	}

	void OnClickTabLV3(GameObject go)
	{
		SetAllyTab(Tab.LV3);
	}

	void OnClickTabLV4(GameObject go)
	{
		SetAllyTab(Tab.LV4);
	}

	void OnClickTabLV5(GameObject go)
	{
		SetAllyTab(Tab.LV5);
	}

	void OnClickTabLV6(GameObject go)
	{
		SetAllyTab(Tab.LV6);
	}

	void OnClickShortCut(GameObject go)
	{
		// The button's own name is used as the event name, so a button named "OnClickShortCutShop"
		// or "OnClickGuild" reaches the matching listener in UIBottomMenu.
		Messenger<GameObject>.Broadcast(go.name, go);
	}
}
