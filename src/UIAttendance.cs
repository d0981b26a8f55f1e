/*
 * Shows the monthly attendance reward sheet and reports the reward for the day that was just
 * checked. OnEnable looks up this month's DataAttendance by id, turns its rewards into a list
 * numbered from day 1, shows the attendance count, and has the panel build its slots.
 * RefreshAttendanceList passes each slot's entry and the count to UIAttendanceItem. Confirm either
 * just closes, or shows a message with today's reward and clears IsAttendanceCheck. That message's
 * callback opens the mission popup and closes the sheet.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class : UIAttendance
/// Desc : 출석부 보상 목록을 관리합니다.
/// </summary>
public class UIAttendance : UIManager
{
	#region Field and Property
	// penal
	public XSUIDraggablePanelInventory paneRewardList;

	// label
	public UILabel labelToDay;

	/// <summary>
	/// Fetched once, when the component is created, and reused by OnEnable and OnClickConfirm.
	/// </summary>
	Dictionary<uint,DataAttendance> dic = DataAttendance.GetDicDataAttendance();
	/// <summary>
	/// Reused; cleared and refilled each time the sheet is shown.
	/// </summary>
	List<UIAttendanceItem.AttendanceItemInfo> list = new List<UIAttendanceItem.AttendanceItemInfo>();
	#endregion

	#region NGUI Callback - No Touch
	
	private void OnEnable()
	{
		list.Clear();

		// 출석부를 읽어 리스트를 채운다.
		DataAttendance dataAttendance;
		// The table id is 1600000 plus the server month, so month 3 gives 1600003; with no entry
		// the list stays empty and the panel is built with no items.
		uint id = (uint)(1600000 + TimeHelper.GetServerCurrentTime().Month);
		if (dic.TryGetValue(id, out dataAttendance))
		{
			for (int i = 0; i < dataAttendance.GetREWARD_TYPECount(); i++)
			{
				// Entry i becomes day i + 1, so index 0 is day 1.
				list.Add(new UIAttendanceItem.AttendanceItemInfo(i + 1, (EGoodsType)dataAttendance.GetREWARD_TYPE(i), dataAttendance.GetREWARD_VALUE(i), DatabaseHelper.OnLocalization(dataAttendance.GetNAME(i))));
			}
		}

		if (labelToDay != null)
		{
			labelToDay.text = Root.Instance.UserInfo.AttendanceCount.ToString();
		}

		BuildAttendanceList();
	}

	private void BuildAttendanceList()
	{
		paneRewardList.BuildInventory(list.Count, RefreshAttendanceList, gameObject, null, null, 0);
	}

	private void RefreshAttendanceList(XSUIDraggablePanelInventory.Line line)
	{
		// 출석 횟수
		int attendanceCount = Root.Instance.UserInfo.AttendanceCount;

		for (int i = 0; i < line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;

			if (index < list.Count)
			{
				// The slot is named after its day number.
				line.go[i].name = list[index].day.ToString();
				line.go[i].SetActive(true);
				UIAttendanceItem item = line.go[i].GetComponent<UIAttendanceItem>(); 
				item.RefreshRewardItem(list[index], attendanceCount);
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}
	#endregion

	#region NGUI Touch Event
	private void OnClickConfirm(GameObject go)
	{
		// 출석 횟수
		int attendanceCount = Root.Instance.UserInfo.AttendanceCount;

		// 출석이 아직 완료되지 않았으면 팝업을 닫는다.
		if (attendanceCount <= 0)
		{
			gameObject.SetActive(false);
			return;
		}

		string typeName = Localization.instance.Get("MSG_GOLD");
		// The default reward is gold, with the amount from rewards/attendanceOverSheet. It is used
		// when the count is above 28 or the month has no table entry.
		string reward = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>(new object[] { "rewards", "attendanceOverSheet" }).ToString();

		// 출석부 보물 로드
		if (attendanceCount <= 28)
		{
			DataAttendance dataAttendance;
			uint id = (uint)(1600000 + TimeHelper.GetServerCurrentTime().Month);
			if (dic.TryGetValue(id, out dataAttendance))
			{
				// Entries are zero-based while the count starts at 1, so a count of 5 reads entry
				// 4.
				reward = dataAttendance.GetREWARD_VALUE(attendanceCount-1).ToString();
				switch((EGoodsType)dataAttendance.GetREWARD_TYPE(attendanceCount-1))
				{
					case EGoodsType.Cash: typeName = Localization.instance.Get("MSG_CASH"); break;
					case EGoodsType.Gold: typeName = Localization.instance.Get("MSG_GOLD");	break;
					case EGoodsType.SkullRing: typeName = Localization.instance.Get("MSG_SKULLRING"); break;
					case EGoodsType.Trophy: typeName = Localization.instance.Get("MSG_TROPHY"); break;
					case EGoodsType.Silver: typeName = Localization.instance.Get("MSG_SILVER"); break;
					case EGoodsType.Gem: typeName = Localization.instance.Get("MSG_GEM"); break;
					case EGoodsType.AllyPoint: typeName = Localization.instance.Get("MSG_ALLYPOINT"); break;
					case EGoodsType.Stamina: typeName = Localization.instance.Get("MSG_STEMINA"); break;
					case EGoodsType.PStamina: typeName = Localization.instance.Get("MSG_PSTEMINA"); break;
					// For non-currency goods the type word is cleared and the reward becomes a
					// localized category word instead of a number; types not listed keep the gold
					// word with the table value.
					case EGoodsType.Character: typeName = string.Empty; reward = Localization.instance.Get("UI_LABEL_CHARACTER"); break;
					case EGoodsType.CharacterGacha: typeName = string.Empty; reward = Localization.instance.Get("UI_LABEL_CHARACTER") + Localization.instance.Get("UI_LABEL_GACHA"); break;
					case EGoodsType.Equipment: typeName = string.Empty; reward = Localization.instance.Get("UI_LABEL_ITEM"); break;
					case EGoodsType.EquipmentGacha: typeName = string.Empty; reward = Localization.instance.Get("UI_LABEL_ITEM") + Localization.instance.Get("UI_LABEL_GACHA"); break;
					case EGoodsType.Material: typeName = string.Empty; reward = Localization.instance.Get("UI_LABEL_ITEM"); break;
					case EGoodsType.MaterialGacha: typeName = string.Empty; reward = Localization.instance.Get("UI_LABEL_ITEM") + Localization.instance.Get("UI_LABEL_GACHA"); break;
					case EGoodsType.ItemGacha: typeName = string.Empty; reward = Localization.instance.Get("UI_LABEL_ITEM") + Localization.instance.Get("UI_LABEL_GACHA"); break;
					case EGoodsType.Package: typeName = string.Empty; reward = Localization.instance.Get("MSG_PACKAGE"); break;
				}
			}
		}

		// When the flag is already false the sheet just closes. Otherwise the message is shown
		// once and the flag is cleared, so a later confirm only closes.
		if (Root.Instance.UserInfo.IsAttendanceCheck == false)
		{
			gameObject.SetActive(false);
		}
		else
		{
			MessageBoxHelper.ShowMessageBox_OneButton(
				string.Format(Localization.Localize("MSG_ATTENDANCE_TITLE"), attendanceCount),
				string.Format(Localization.Localize("MSG_ATTENDANCE_CONFIRM"), reward, typeName), 
				Localization.Localize("CONFIRM"),
				OnMessageBoxCallback_Attendance);
			Root.Instance.UserInfo.IsAttendanceCheck = false;	
		}
	}
	
	private void OnMessageBoxCallback_Attendance(int buttonIndex, string data)
	{
		// Runs for any button of the attendance message.
		UIMissionPopup.TurnUp();
		gameObject.SetActive(false);
	}
	#endregion
}
