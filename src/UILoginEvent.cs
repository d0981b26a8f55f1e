/*
 * Shows the attendance login event. Refresh fills the title, remaining time and one grid cell per
 * attendance entry with its day, a claimed mark and reward icons. It runs in Awake and again on
 * each enable until a refresh finds data. When there are no entries it clears the labels and shows
 * an error box. Pressing a package reward opens a tooltip listing its contents; CustomCallback
 * then places that tooltip beside the pressed icon, mirrored toward the screen centre and clamped
 * to the viewport. Releasing the press hides it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILoginEvent : UIManager
{
	public XSUIState rewardState;

	// 12.05.10 구슬상자 툴팁
	public GameObject packageToolTip;
	/// <summary>
	/// Restored on each show before CustomCallback moves the tooltip.
	/// </summary>
	private Vector3 originToolTip;

	// 12.05.31 이벤트 받는 UI들 정리, 서버에 요청하지 않고 데이터 보고 직접 리프레시.
	bool mRefreshed = false;

	// Use this for initialization
	void Awake ()
	{
		base.Awake();

		Refresh();
		if (packageToolTip != null) originToolTip = packageToolTip.transform.localPosition;
	}

	void OnEnable()
	{
		// Once a refresh has found data, enabling the object never rebuilds the list again.
		if (!mRefreshed) Refresh();
	}

	void Refresh()
	{
		List<CompletionInfo> info = HotTime.buffRef(ECompletionType.Attendance);

		if (info != null && info.Count > 0)
		{
			UILabel labelTitle = GetControlComponent<UILabel>("labelTitle", gameObject);
			// The title uses the last entry's maxCount.
			if (labelTitle != null) labelTitle.text = string.Format(Localization.instance.Get("UI_LABEL_LOGIN_EVENT_TITLE"), info[info.Count - 1].maxCount);

			labelTitle = GetControlComponent<UILabel>("labelTime", gameObject);
			if (labelTitle != null) labelTitle.text = string.Format("({0})", string.Format(Localization.instance.Get("UI_LABEL_GUILD_ATTENDANCE_CALC_REMAIN_TIME_DESC"), HotTime.GetRemainTimeToString(ECompletionType.Attendance)));

			UIGrid grid = GetControlComponent<UIGrid>("grid", gameObject);
			if (grid != null)
			{
				int maxCount = 0;

				Transform gridTransform = grid.transform;
				// Each grid child is one cell; cells past the entry count are hidden, and entries
				// past the child count are not shown.
				for (int i = 0, count = gridTransform.childCount; i < count; ++i)
				{
					Transform cell = gridTransform.GetChild(i);
					cell.gameObject.SetActive(i < info.Count);

					if (cell.gameObject.activeSelf)
					{
						// Renaming the cell to its index is what lets OnPressPackage find the
						// entry from the grandparent's name.
						cell.gameObject.name = i.ToString();

						CompletionInfo ci = info[i];
						// maxCount ends as the largest count among shown entries. With 7 entries
						// and counts up to 3, the description receives 7 and 3.
						if (maxCount < ci.count) maxCount = ci.count;

						labelTitle = GetControlComponent<UILabel>("labelDay", cell.gameObject);
						if (labelTitle != null) labelTitle.text = string.Format(Localization.instance.Get("UI_LABEL_HEROEVENT_DAY"), ci.maxCount);

						GameObject completeCheck = GetControlGameObject("imgOK", cell.gameObject);
						// The check mark shows when the entry's rewardState is above 0.
						if (completeCheck != null) completeCheck.SetActive(ci.rewardState > 0);

						UIGrid displayGrid = GetControlComponent<UIGrid>("parent", cell.gameObject);
						if (displayGrid != null)
						{
							GameHelper.RefreshRewardList(displayGrid, rewardState, ci.rewardType, ci.rewardValue, gameObject, ci.rewardUserExp, true);

							if (ci.rewardType == EGoodsType.Package)
							{
								// Package reward buttons are retargeted to this object so their
								// messages reach this component.
								UIButtonMessage[] mesasage = displayGrid.GetComponentsInChildren<UIButtonMessage>();
								if (mesasage != null)
								{
									for (int j = 0, msgLen = mesasage.Length; j < msgLen; ++j)
									{
										mesasage[j].target = gameObject;
									}
								}
							}
						}
					}
				}
				grid.repositionNow = true;

				labelTitle = GetControlComponent<UILabel>("labelDesc", gameObject);
				if (labelTitle != null) labelTitle.text = string.Format(Localization.instance.Get("UI_LABEL_LOGIN_EVENT_DESC"), info[info.Count - 1].maxCount, maxCount);
			}

			mRefreshed = true;
		}
		else
		{
			UILabel labelTitle = GetControlComponent<UILabel>("labelTitle", gameObject);
			if (labelTitle != null) labelTitle.text = Localization.instance.Get("UI_LABEL_LOGIN_EVENT_BTN");

			labelTitle = GetControlComponent<UILabel>("labelDesc", gameObject);
			if (labelTitle != null) labelTitle.text = string.Empty;

			labelTitle = GetControlComponent<UILabel>("labelTime", gameObject);
			if (labelTitle != null) labelTitle.text = string.Empty;

			// Shown on every refresh that finds no entries, which includes each enable until data
			// arrives.
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "MSG_ERROR_NOTEXIST_EVENT", "CONFIRM", null, string.Empty);
		}
	}

	void OnClickPackage(GameObject go)
	{
	}

	void OnPressPackage(GameObject go)
	{
		if (packageToolTip != null)
		{
			Transform originTransform = go.transform;
			// The button sits two levels under its cell, so the grandparent's name is the entry
			// index written in Refresh.
			if (originTransform.parent != null && originTransform.parent.parent != null)
			{
				int index = 0;
				if (int.TryParse(originTransform.parent.parent.name, out index))
				{
					List<CompletionInfo> info = HotTime.buffRef(ECompletionType.Attendance);
					if (info != null && index < info.Count)
					{
						CompletionInfo ci = info[index];

						uint rewardValue;
						// rewardValue is either a numeric package id or an enum id resolved
						// through DataPackage.
						if (!uint.TryParse(ci.rewardValue, out rewardValue)) rewardValue = DataPackage.GetIDByEnumID(ci.rewardValue);

						DataPackage dataPackage;
						if (ci.rewardType == EGoodsType.Package && DataPackage.GetDicDataPackage().TryGetValue(rewardValue, out dataPackage))
						{
							UIGrid displayGrid = GetControlComponent<UIGrid>("grid", packageToolTip);
							// The tooltip's name remembers the package last shown, so the list is
							// rebuilt only for a different package.
							if (packageToolTip.name != dataPackage.GetID().ToString() && displayGrid != null)
							{
								GameHelper.RefreshRewardList(displayGrid, rewardState, ci.rewardType, ci.rewardValue, gameObject, ci.rewardUserExp, false);
							}

							if (displayGrid != null)
							{
								displayGrid.repositionNow = true;
								// CustomCallback positions the tooltip, and the pressed button is
								// stored as the grid's userData for that step.
								displayGrid.customCallback = CustomCallback;
								displayGrid.userData = originTransform;
							}

							packageToolTip.SetActive(true);
							packageToolTip.transform.localPosition = originToolTip;
							packageToolTip.name = dataPackage.GetID().ToString();
						}
					}
				}
			}
		}
	}

	void OnReleasePackage(GameObject go)
	{
		if (packageToolTip != null) packageToolTip.SetActive(false);
	}

	void CustomCallback(UIGrid grid, Transform target)
	{
		VariableBackground vBackground = GetControlComponent<VariableBackground>("Background", packageToolTip);
		if (vBackground != null)
		{
			Vector3 originGridPosition = grid.transform.parent.localPosition;

			// The background is sized to one row of cells: cellWidth times the child count, by
			// cellHeight.
			vBackground.Variable(new Vector3(grid.cellWidth * grid.transform.childCount, grid.cellHeight, 0), 20.0f, false, false);

			Bounds boundsTarget = NGUIMath.CalculateRelativeWidgetBounds(target);

			Transform customTooltip = packageToolTip.transform;
			Transform originParent = customTooltip.parent;

			// The tooltip is parented to the target briefly so offsets are measured in the
			// target's space; the original parent is restored below.
			customTooltip.parent = target;
			customTooltip.localPosition = Vector3.zero;
			customTooltip.localScale = Vector3.one;

			Vector3 v3Variable = vBackground.variable;
			float posX = 0;
			float posY = 0;

			vBackground.transform.localRotation = Quaternion.identity;
			// The grid offset is made positive first and mirrored per side below.
			grid.transform.parent.localPosition = new Vector3(Mathf.Abs(originGridPosition.x), Mathf.Abs(originGridPosition.y));

			// touch point x
			posX = v3Variable.x + boundsTarget.size.x * 0.1f;
			// A target right of world x 0 puts the tooltip on its left, rotating the background
			// about Y.
			if (customTooltip.parent.position.x > 0)
			{
				posX *= -1;
				vBackground.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
				grid.transform.parent.localPosition = new Vector3(Mathf.Abs(originGridPosition.x) * -1, Mathf.Abs(originGridPosition.y));
			}

			// touch point y
			posY = v3Variable.y + boundsTarget.size.y * 0.5f;
			// A target above world y 0 puts the tooltip below it. The background turns about Z if
			// it was already flipped sideways, otherwise about X.
			if (customTooltip.parent.position.y > 0)
			{
				posY *= -1;
				vBackground.transform.localRotation = vBackground.transform.localRotation.y > 0 ? Quaternion.AngleAxis(180, Vector3.forward) : Quaternion.AngleAxis(180, Vector3.right);
				grid.transform.parent.localPosition = new Vector3(grid.transform.parent.localPosition.x, Mathf.Abs(originGridPosition.y) * -1);
			}

			// set screen position
			if (UICamera.currentCamera != null)
			{
				Camera cam = UICamera.currentCamera;

				Vector3 worldPos = customTooltip.TransformPoint(posX, posY, 0.0f);
				Vector3 pos = cam.WorldToViewportPoint(worldPos);

				// An off-screen point is clamped to the viewport edge and read back as a local
				// position.
				if (pos.x < 0.0f || pos.x > 1.0f || pos.y < 0.0f || pos.y > 1.0f)
				{
					// 스크린 넘어가는 부분 자르기
					pos.x = Mathf.Clamp(pos.x, 0.0f, 1.0f);
					pos.y = Mathf.Clamp(pos.y, 0.0f, 1.0f);

					customTooltip.position = cam.ViewportToWorldPoint(pos);
					posX = customTooltip.localPosition.x;
					posY = customTooltip.localPosition.y;
				}

				// Unclamped, the tooltip centre ends up half the background width plus a tenth of
				// the target's width from the target, and vertically half its height plus half the
				// target's height, so it sits beside the icon rather than over it.
				if (customTooltip.parent.position.x > 0) posX += v3Variable.x * 0.5f;
				else posX -= v3Variable.x * 0.5f;

				if (customTooltip.parent.position.y > 0) posY += v3Variable.y * 0.5f;
				else posY -= v3Variable.y * 0.5f;

				// override variables
				customTooltip.localPosition = new Vector3(posX, posY, 0.0f);
				customTooltip.parent = originParent;

				// Depth is zeroed after reparenting so the tooltip stays on the UI plane.
				Vector3 resetPosCustomTooltip = customTooltip.localPosition;
				resetPosCustomTooltip.z = 0.0f;
				customTooltip.localPosition = resetPosCustomTooltip;
			}
		}
	}
}
