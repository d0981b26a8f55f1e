/*
 * Builds a comeback reward list from one attendance record each time the window is enabled,
 * skipping entries whose reward type is 0. It fills the child slots under "list" in order, hides
 * any slots beyond the reward count, and moves a selection effect onto the slot matching the
 * user's ReturnCount. When the window closes and the attendance flag is set, it opens a follow-up
 * window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIComeback : UIManager {

    GameObject eff_selection = null;

    List<UIAttendanceItem.AttendanceItemInfo> list;

    void Awake()
    {
        base.Awake();
        eff_selection = GetControlGameObject("Eff_Selection", this.gameObject);
    }
    void OnEnable()
    {
        DataAttendance attendanceData = DataAttendance.GetByID(1610001);//출석체크
        if (list == null)
            list = new List<UIAttendanceItem.AttendanceItemInfo>();

        // The list is created once and then reused, so it is cleared on every enable.
        list.Clear();

        if (attendanceData != null)
        {
            for (int i = 0; i < attendanceData.GetREWARD_TYPECount(); ++i)
            {
                // The day number is taken from the raw index, so skipped entries leave gaps. For
                // example, reward types [5, 0, 7] give items for days 1 and 3, placed in slots 1
                // and 2.
                if (attendanceData.GetREWARD_TYPE(i) != 0)
                    list.Add(new UIAttendanceItem.AttendanceItemInfo(i + 1, (EGoodsType)((int)attendanceData.GetREWARD_TYPE(i)),
                    attendanceData.GetREWARD_VALUE(i), DatabaseHelper.OnLocalization(attendanceData.GetNAME(i))));
            }
        }
        GameObject root = GetControlGameObject("list", this.gameObject);
        if (root != null)
        {
            for (int i = 0; i < root.transform.childCount; ++i)
            {
                var child = root.transform.GetChild(i);

                // Slots past the end of the reward list are hidden.
                if (i < list.Count)
                {
                    child.gameObject.SetActive(true);
                    var target = child.gameObject.GetComponentInChildren<UIAttendanceItem>();
                    if (target != null)
                        target.RefreshRewardItem(list[i], Root.Instance.UserInfo.ReturnCount);

                    // The effect follows the slot's one-based position, not the item's day number.
                    // The world position is copied first, and then the local z is overridden.
                    if (i + 1 == Root.Instance.UserInfo.ReturnCount && eff_selection != null)
                    {
                        eff_selection.transform.position = child.position;
                        var temp = eff_selection.transform.localPosition;
                        temp.z = -30f;
                        eff_selection.transform.localPosition = temp;
                    }
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

    }

    void OnDisable()
    {
        // Runs only when the attendance flag is set. The event page is opened instead of the
        // attendance window when haveHeroEvent is true.
        if (Root.Instance.UserInfo.IsAttendanceCheck) // 출석 체크 
        {
            if (Root.Instance.UserInfo.haveHeroEvent)
                UIWindowManager.Instance.OnShowUIWindow("EventPage", true);
            else
            UIWindowManager.Instance.OnShowUIWindow("AttendanceCheck", true);
        }
    }
}
