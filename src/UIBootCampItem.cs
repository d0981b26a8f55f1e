/*
 * Fills one boot camp list slot from a CompletionInfo: title, description, progress slider,
 * completion marks and a reward icon. RefreshBootCampItem decides which reward to draw. Missions
 * go through GameHelper.RefreshRewardList, while other entries resolve a single-reward package to
 * its contents and pass the result to RefreshItem. RefreshItem clones or reuses a child of an
 * XSUIState and sets up its frame. The info is kept in curinfo so that pressing the slot can list
 * a multi-reward package in a tooltip, which is hidden again on release.
 */
using UnityEngine;
using System;

/**
* @file 	UIBootCampItem.cs
* @brief	부트캠프 아이템
*/

public class UIBootCampItem : MonoBehaviour
{
	/// <summary>
	/// Inspector-assigned parts of the package tooltip; packageToolTip's name is reused to remember
	/// which package it currently lists.
	/// </summary>
	[Serializable]
	public class ToolTipItem
	{
		public GameObject	packageToolTip;
		public XSUIList 	ui;
		public UIGrid		grid;
	}

	public enum eType
	{
		Attendance = 0,
		Mission,
		ToolTip,
	}

	public UILabel		labeTitle;
	public UILabel		labeDesc;
	public UILabel		labelSliderValue;

	public UISprite		imgComplete;
	public UISprite		imgCompleteFrame;
	public UISprite		imgBackground;
	public UISprite		imgBackgroundFrame;

	public XSUIState	rewardState;

	public UISlider		slider;
	public VariableBackground bg;

	public ToolTipItem tooltip;

	public UIGrid grid;

	CompletionInfo curinfo;

	public void RefreshBootCampItem(CompletionInfo info, eType uitype = eType.Attendance)
	{
		if(info == null) {
			return;
		}

		curinfo = info;

		EGoodsType type = info.rewardType;

		string value = string.Empty;
		int cnt = 0;

		if(uitype == eType.Mission){
			if(rewardState != null) {			
				GameHelper.RefreshRewardList(grid, rewardState, info.rewardType, info.rewardValue, gameObject);
			}
		} else {
			if (rewardState != null) {
				value = info.rewardValue;

				// A material reward value has the form "id,count"; only the count is taken from it
				// here.
				if (info.rewardType == EGoodsType.Material) {
					string[] split = info.rewardValue.Split(',');

					cnt = int.Parse(split[1]);
				} else if (info.rewardType == EGoodsType.Package) {
					uint uiID;

					if (!uint.TryParse(curinfo.rewardValue, out uiID)) {
						uiID = DataPackage.GetIDByEnumID(info.rewardValue);
					}

					DataPackage dataPackage = null;

					if (DataPackage.GetDicDataPackage().TryGetValue(uiID, out dataPackage)) {
						if (dataPackage != null && dataPackage.GetREWARD_TYPECount() == 1) {
							type = (EGoodsType)dataPackage.GetREWARD_TYPE(0);
							value = dataPackage.GetREWARD_VALUE(0);

							if (dataPackage.GetREWARD_TYPE(0) == (uint)EGoodsType.Material) {
								string[] split = dataPackage.GetREWARD_VALUE(0).Split(',');

								value = split[0];
								cnt = int.Parse(split[1]);
							}
						}
					}
				}

				RefreshItem(rewardState, type, value, cnt, uitype);
			}
		}

		if (labeTitle != null) {
			labeTitle.text = info.title;
		}

		// Item-like rewards use the framed artwork and mark completion with imgCompleteFrame;
		// other rewards use the plain background and imgComplete. Complete means count has reached
		// the required COUNT.
		if (type == EGoodsType.Material || type == EGoodsType.Character || type == EGoodsType.Equipment || 
			(uitype == eType.Mission && type == EGoodsType.Package)
		) {
			if (imgCompleteFrame != null) {
				imgCompleteFrame.gameObject.SetActive(info.dataCompletion != null && info.count >= info.dataCompletion.GetCOUNT());
			}

			if (imgComplete != null) {
				imgComplete.gameObject.SetActive(false);
			}

			if (imgBackground != null) {
				imgBackground.gameObject.SetActive(false);
			}

			if (imgBackgroundFrame != null) {
				imgBackgroundFrame.gameObject.SetActive(true);
			}
		} else {
			if (imgComplete != null) {
				imgComplete.gameObject.SetActive(info.dataCompletion != null && info.count >= info.dataCompletion.GetCOUNT());
			}

			if (imgCompleteFrame != null) {
				imgCompleteFrame.gameObject.SetActive(false);
			}

			if (imgBackground != null) {
				imgBackground.gameObject.SetActive(true);
			}

			if (imgBackgroundFrame != null) {
				imgBackgroundFrame.gameObject.SetActive(false);
			}
		}

		if (info.dataCompletion != null) {
			if (labeDesc != null) {
				labeDesc.text = info.dataCompletion.GetDESC();
			}

			if (labelSliderValue != null) {
				labelSliderValue.text = string.Format("<{0}/{1}>", info.count.ToString(), info.dataCompletion.GetCOUNT());
			}

			if (slider != null) {
				// Progress as a fraction: 3 of 5 gives 0.6, with the label "<3/5>".
				slider.sliderValue = (float)info.count / (float)info.dataCompletion.GetCOUNT();
				slider.gameObject.SetActive(true);
			}
		} else {
			// Without completion data, the description comes from the localization key named after
			// the completion type, formatted with the raw reward value, and progress and
			// completion marks are hidden.
			if (labeDesc != null) {
				labeDesc.text = string.Format(Localization.instance.Get(((ECompletionType)info.type).ToString()), info.rewardValue);
			}

			if (labelSliderValue != null) {
				labelSliderValue.text = string.Empty;
			}

			if (slider != null) {
				slider.gameObject.SetActive(false);
			}

			if (imgComplete != null) {
				imgComplete.gameObject.SetActive(false);
			}

			if (imgCompleteFrame != null) {
				imgCompleteFrame.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Prepares the object for a reward type, then sets its value label and frame. Attendance
	/// clones the state's activated child under the "Temp" child, while ToolTip uses the activated
	/// child in place.
	/// </summary>
	public void RefreshItem(XSUIState state, EGoodsType type, string value, int count = 0, eType uitype = eType.Attendance)
	{
		if (state != null) {
			GameObject go = null;

			switch(uitype)
			{
			case eType.Attendance:
				go = Instantiate(state.SetActive(type.ToString()), new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

				if (go == null) {
					return;
				}

				Transform parent = transform.FindChild("Temp");

				if(parent == null) {
					Destroy(go);
					return;
				}
				
				// Earlier icons are destroyed before the new clone is parented, so a slot
				// refreshed several times keeps one icon.
				for (int i = 0; i < parent.childCount; i++) {
					Transform child = parent.GetChild(i);

					if(child == null) {
						continue;
					}

					Destroy(child.gameObject);
				}

				go.transform.parent = parent;
				// Naming the clone after the type lets the lookup below find "label" + type +
				// "Value", such as "labelMaterialValue".
				go.name = type.ToString();
				go.transform.localPosition = new Vector3(0f, 0f, -50f);
				go.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
				break;
			case eType.ToolTip:
				go = state.SetActive(type.ToString());
				if (go == null) {
					return;
				}
				break;
			}

			UILabel labelValue = go.transform.FindChild("label" + go.name + "Value").GetComponent<UILabel>();
			if (labelValue != null) {
				labelValue.gameObject.SetActive(GameHelper.IsGoods(type));

				if (labelValue.gameObject.activeSelf) {
					labelValue.text = value;
				}
			}

			if (type == EGoodsType.Character) {
				UICharacterFrameLow characterFrame = go.transform.FindChild("CharacterFrameLow").GetComponent<UICharacterFrameLow>();

				if (characterFrame != null) {
					uint uiID;

					// IDs may be numeric or given by enum name; a non-numeric value is resolved
					// through GameHelper.
					if (!uint.TryParse(value, out uiID)) {
						uiID = GameHelper.GetIDByEnumID(value);
					}

					characterFrame.Setup(uiID);

				}
			} else if (type == EGoodsType.Equipment) {
				UIItemFrame itemFrame = go.transform.FindChild("ItemFrame").GetComponent<UIItemFrame>();

				if (itemFrame != null) {
					uint uiID;

					if (!uint.TryParse(value, out uiID)) {
						uiID = GameHelper.GetIDByEnumID(value);
					}

					itemFrame.Setup(uiID);
				}
			} else if (type == EGoodsType.Material) {
				UIItemFrame itemFrame = go.transform.FindChild("ItemFrame").GetComponent<UIItemFrame>();

				if (itemFrame != null) {
					uint uiID;

					if (!uint.TryParse(value, out uiID)) {
						uiID = GameHelper.GetIDByEnumID(value);
					}

					itemFrame.Setup(uiID, count);
				}
			}
		}
	}

	/// <summary>
	/// Grid callback that sizes the tooltip background to one row of cells: 4 children of width 80
	/// give a width of 320 and the height of one cell.
	/// </summary>
	void CustomCallback(UIGrid grid, Transform target)
	{
		if (bg != null) {
			Vector3 old = grid.transform.parent.localPosition;
			bg.Variable(new Vector3((float)grid.cellWidth * grid.transform.childCount, (float)grid.cellHeight) , 100.0f, false, false);
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(target);
		}
	}

	/// <summary>
	/// Acts only for package rewards with more than one entry, since a single reward is already
	/// drawn in the slot. Items are rebuilt only when the tooltip last showed another package,
	/// using its name, set at the end, as the key.
	/// </summary>
	public void OnToolTipPress(GameObject go)
	{
		if(tooltip.packageToolTip == null || tooltip.ui == null) {
			return;
		}

		if(curinfo.rewardType == EGoodsType.Package) {
			Transform target = go.transform;

			uint uiID;							

			if(!uint.TryParse(curinfo.rewardValue, out uiID)) {			
				uiID = DataPackage.GetIDByEnumID(curinfo.rewardValue);
			}	

			DataPackage dataPackage = null;

			if(DataPackage.GetDicDataPackage().TryGetValue(uiID, out dataPackage)) {
				if(dataPackage == null) {
					return;
				}

				if(dataPackage.GetREWARD_TYPECount() == 1) {
					return;
				}

				if(tooltip.packageToolTip.name != dataPackage.GetID().ToString()) {
					tooltip.ui.ClearItems();

					// Each package reward becomes one tooltip item; material values are split into
					// id and count as in RefreshBootCampItem.
					for(int i = 0; i < dataPackage.GetREWARD_TYPECount(); i++) {
						GameObject tooltipItem = tooltip.ui.AddItem(i.ToString(), gameObject);

						if(tooltipItem != null) {
							tooltipItem.SetActive(true);

							XSUIState state = tooltipItem.GetComponent<XSUIState>();

							if(state != null) {
								if(dataPackage.GetREWARD_TYPE(i) == (uint)EGoodsType.Material) {
									string[] split = dataPackage.GetREWARD_VALUE(i).Split(',');
									RefreshItem(state, (EGoodsType)dataPackage.GetREWARD_TYPE(i), split[0], int.Parse(split[1]), eType.ToolTip);
								} else {
									RefreshItem(state, (EGoodsType)dataPackage.GetREWARD_TYPE(i), dataPackage.GetREWARD_VALUE(i), 0, eType.ToolTip);
								}
							}

						}
					}
				}

				// Repositioning runs CustomCallback with the pressed object's transform as
				// userData to resize the background.
				if(tooltip.grid != null) {
					tooltip.grid.repositionNow = true;
					tooltip.grid.customCallback = CustomCallback;
					tooltip.grid.userData = target;
				}

				tooltip.packageToolTip.SetActive(true);
				tooltip.packageToolTip.name = dataPackage.GetID().ToString();
			}
		}
	}

	public void OnToolTipRelease(GameObject go)
	{
		if(tooltip.packageToolTip != null) {
			tooltip.packageToolTip.SetActive(false);
		}
	}
}
