/*
 * Drives the main lobby screen: it fills the player's profile, location and quest panels, shows or
 * hides feature buttons, and keeps the hot-time buff icons and their tooltip current. Awake looks
 * up the popup objects once. OnEnable subscribes the Messenger handlers, runs each Refresh method
 * and sets the per-visit state, and OnDisable removes the same subscriptions. Update reruns the
 * event shop, buff grid and dungeon event checks at most every 0.2 seconds of real time and skips
 * them entirely while Root.IsVisitUser is set. Press, release and click handlers reposition the
 * one shared buff tooltip, open windows through UIWindowManager, or start network calls whose
 * callbacks write into Root.Instance.UserInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lobby screen controller built on UIManager, whose GetControlGameObject and GetControlComponent
/// lookups by child name are used throughout to find widgets under a given root.
/// </summary>
public class UILobbyMain : UIManager
{
	public XSUIState portrait;
	public GameObject userInfo;
	public XSUIAnimatedSlider sliderlocation;
	public UILabel labelLocation;
	public GameObject goEvent;
	public GameObject goSquare;
	public GameObject goEarth;
	public GameObject goBackground;
	public GameObject btnGuerillaShop;
	public GameObject btnPartySkill;
	public GameObject btnFriendRecommend;
	public GameObject btnShowServeQuest;
	public UIMaterialCraft uiMaterial;
	public UICharacterDetailInfo uiCharacterDetailInfo;
	public BoxCollider col;
	public GameObject goQuest;
	public GameObject goServrQuest;
	public XSUIList bossQuestRewardList;
	public GameObject goTutorialArrow;
	public GameObject goTempHeroEvent;
	public GameObject btnHeroEvent;
	public GameObject btnFaceBookFriend;
	public GameObject btnBootCamp;
	public GameObject btnRequestAlly;
	public GameObject btnFanSite;

	/// <summary>
	/// Value of Time.realtimeSinceStartup at the last buff refresh in Update; starting at 0 means
	/// the first refresh runs once 0.2 seconds of real time have passed since startup.
	/// </summary>
	float updateBuffTime = 0;
	/// <summary>
	/// A single tooltip object that OnPressBuff reparents under whichever buff is pressed. Update
	/// identifies the buff it belongs to by comparing its parent's name with each buff's name.
	/// </summary>
	GameObject buffToolTip = null;
	GameObject buffPopup = null;
	GameObject bootcampPopup = null;
	public static bool bootcampActive = false;
	GameObject btnDungeonEvent = null;
	/// <summary>
	/// Copy of UserInfo.isCompletedBootCamp taken in OnEnable. The Attendance buff in Update reads
	/// this copy, so a change in boot camp completion only shows after the next enable.
	/// </summary>
	bool addBuffActive = false;
	void Awake()
	{
		// Runs UIManager's own Awake before the lookups below, since those lookups go through the
		// base class helpers.
		base.Awake();
		// The three popups are searched only under the "Popup" child; when it is absent, all three
		// fields stay null and every later use of them is skipped by their null checks.
		GameObject objPopup = GetControlGameObject("Popup", gameObject);

		if(null != objPopup)
		{
			buffToolTip = GetControlGameObject("BuffToolTip", objPopup);
			buffPopup = GetControlGameObject("GachaBuff", objPopup);
			bootcampPopup = GetControlGameObject("BootCamp", objPopup);
		}

		// The dungeon event button sits under the quest panel rather than under the buff grid;
		// Update and OnPressBuff reach it through this field.
		btnDungeonEvent = GetControlGameObject("DungeonEvent", goQuest);
	}

	void OnEnable()
	{
		// Each AddListener here must have a matching RemoveListener in OnDisable with the same
		// name and handler, or a disabled lobby would keep receiving broadcasts.
		Messenger<DataMaterial,UIMaterialCraft.CallbackFinishCraft>.AddListener("OnShowMaterialCraft",OnShowMaterialCraft);
		Messenger<uint,UIMaterialCraft.CallbackFinishCraft>.AddListener("OnShowAllCraft",OnShowAllCraft);

		Messenger.AddListener("RefreshInfo",RefreshInfo);
		Messenger.AddListener("RefreshPartySkillNotice",RefreshPartySkillNotice);
		Messenger.AddListener("OnCompleteTutorial",CompleteTutorial);
		Messenger.AddListener("RefreshFriendRecommend", RefreshFriendRecommend);

		Messenger<GameObject>.AddListener("OnClickEnterDungeon", OnClickEnterDungeon);
		Messenger<GameObject>.AddListener("OnClickDailyDungeon", OnClickDailyDungeon);
		Messenger<GameObject>.AddListener("OnClickArena", OnClickArena);
		Messenger<GameObject>.AddListener("OnClickArenaByAlly", OnClickArenaByAlly);
		Messenger<GameObject>.AddListener("OnClickRaid", OnClickRaid);
		Messenger<GameObject>.AddListener("OnClickRaidMulti", OnClickRaidMulti);
		Messenger<GameObject>.AddListener("OnClickRaidSingle", OnClickRaidSingle);
		Messenger<GameObject>.AddListener("OnClickTreasureIsland", OnClickTreasureIsland);
		Messenger<GameObject>.AddListener("OnClickHeroTournament", OnClickHeroTournament);
		Messenger<GameObject>.AddListener("OnClickAllyCount", OnClickAllyCount);
		Messenger<GameObject>.AddListener("OnClickAllyPresent", OnClickAllyPresent);
		Messenger<GameObject>.AddListener("OnClickFaceBookOnClickAllyPresent", OnClickFaceBookOnClickAllyPresent);
		Messenger<GameObject>.AddListener("OnClickFaceBookSendStamina", OnClickFaceBookSendStamina);
		Messenger<GameObject>.AddListener("OnClickBookCharacterPosting", OnClickBookCharacterPosting);

		// Refreshes run on every enable so the panels reflect any UserInfo changes made while the
		// lobby was hidden.
		RefreshInfo();
		RefreshPartySkillNotice();
		RefreshQuest();
		RefreshHeroEvent();
		RefreshFriendListFB();
		RefreshBootCamp();
		RefreshFriendRecommend();
		RefreshFanSite();
		if(null != goBackground)
		{
			goBackground.SetActive(true);
		}

		// The ally request button is first forced off, then shown only when viewing another
		// player's lobby whose key is not yet among this user's allies.
		if(null != btnRequestAlly)
		{
			btnRequestAlly.SetActive(false);
		}
		if(Root.IsVisitUser && null != btnRequestAlly)
		{
			if(Root.Instance.UserInfo.GetAlly(Root.VisitUserKey) == null)
			{
				btnRequestAlly.SetActive(true);
			}
			else
			{
				btnRequestAlly.SetActive(false);
			}
		}

		// Null UserInfo counts as boot camp not completed, which hides the Attendance buff on
		// non-developer servers.
		addBuffActive = (Root.Instance.UserInfo == null) ? false : Root.Instance.UserInfo.isCompletedBootCamp;
	}

	void OnDisable()
	{
		// Mirrors the subscriptions made in OnEnable one for one.
		Messenger<DataMaterial,UIMaterialCraft.CallbackFinishCraft>.RemoveListener("OnShowMaterialCraft",OnShowMaterialCraft);
		Messenger<uint,UIMaterialCraft.CallbackFinishCraft>.RemoveListener("OnShowAllCraft",OnShowAllCraft);

		Messenger.RemoveListener("RefreshInfo",RefreshInfo);
		Messenger.RemoveListener("RefreshPartySkillNotice",RefreshPartySkillNotice);
		Messenger.RemoveListener("OnCompleteTutorial",CompleteTutorial);
		Messenger.RemoveListener("RefreshFriendRecommend", RefreshFriendRecommend);

		Messenger<GameObject>.RemoveListener("OnClickEnterDungeon", OnClickEnterDungeon);
		Messenger<GameObject>.RemoveListener("OnClickDailyDungeon", OnClickDailyDungeon);
		Messenger<GameObject>.RemoveListener("OnClickArena", OnClickArena);
		Messenger<GameObject>.RemoveListener("OnClickArenaByAlly", OnClickArenaByAlly);
		Messenger<GameObject>.RemoveListener("OnClickRaid", OnClickRaid);
		Messenger<GameObject>.RemoveListener("OnClickRaidMulti", OnClickRaidMulti);
		Messenger<GameObject>.RemoveListener("OnClickRaidSingle", OnClickRaidSingle);
		Messenger<GameObject>.RemoveListener("OnClickTreasureIsland", OnClickTreasureIsland);
		Messenger<GameObject>.RemoveListener("OnClickHeroTournament", OnClickHeroTournament);
		Messenger<GameObject>.RemoveListener("OnClickAllyCount", OnClickAllyCount);
		Messenger<GameObject>.RemoveListener("OnClickAllyPresent", OnClickAllyPresent);
		Messenger<GameObject>.RemoveListener("OnClickFaceBookOnClickAllyPresent", OnClickFaceBookOnClickAllyPresent);
		Messenger<GameObject>.RemoveListener("OnClickFaceBookSendStamina", OnClickFaceBookSendStamina);
		Messenger<GameObject>.RemoveListener("OnClickBookCharacterPosting", OnClickBookCharacterPosting);
		// The background is hidden while the lobby is disabled and turned back on by OnEnable.
		if( null != goBackground )
		{
			goBackground.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// None of the buff, event shop or guerrilla shop upkeep runs while visiting another user's
		// lobby.
		if(!Root.IsVisitUser)
		{
			if(Root.Instance.UserInfo != null)
			{
				// The guerrilla shop button is only turned off here, once the shop stops being
				// available; RefreshInfo is what turns it on.
				if(btnGuerillaShop != null && btnGuerillaShop.activeInHierarchy)
				{
					if(GameHelper.IsAvailableSpecialShop(ESpecialShopType.Guerrilla) == false)
					{
						btnGuerillaShop.SetActive(false);
					}
				}
			
				// Throttle: with updateBuffTime at 10.00, a frame at 10.15 skips the block and a
				// frame at 10.21 runs it and stores 10.21, so the work below runs about five times
				// a second.
				if(Time.realtimeSinceStartup - updateBuffTime > 0.2f)
				{
					//event shop
					UIGrid grid = GetControlComponent<UIGrid>("SideMenu", gameObject);
					if(grid != null)
					{
						// The event shop button is a direct child of the SideMenu grid; its
						// visibility follows whether the BuffEventShop hot time exists, and the
						// grid is told to reposition because a shown or hidden child changes the
						// layout.
						Transform tf_eventShop = grid.transform.FindChild("btnEventShop");
						GameObject btnEventShop = (tf_eventShop == null) ? null : tf_eventShop.gameObject;
						if(btnEventShop != null)
						{
							btnEventShop.SetActive( HotTime.isExist(ECompletionType.BuffEventShop) );

							grid.repositionNow = true;

							if(btnEventShop.activeSelf)
							{
								string iconName = "Event_Item";
								// Scans every material for the current event item ID; the icon of
								// the last match is used, and "Event_Item" stays when none
								// matches.
								Dictionary<uint, DataMaterial> dic = DataMaterial.GetDicDataMaterial();
								foreach(KeyValuePair<uint,DataMaterial> pair in dic)
								{
									if(pair.Value.GetID() == HotTime.CurrentEventItemID)
									{
										iconName = pair.Value.GetICON();
									}
								}
								UISprite img = GetControlComponent<UISprite>("Image", btnEventShop);
								if(img != null)
							    {
							        // The material's icon name has "_Item" turned into "_Icon"
							        // before lookup, so "Event_Item" becomes "Event_Icon".
							        img.spriteName = GuildDef.Helper.EmblemValue(img.atlas,iconName.Replace("_Item", "_Icon"), "event_shop_icon");
							    }

								UILabel lbl = GetControlComponent<UILabel>("labelName", btnEventShop);
								if(lbl != null)
								{
									// The button label shows the name of the special shop given by
									// HotTime.CurrentEventShopID.
									lbl.text = DataSpecialShop.GetByID(HotTime.CurrentEventShopID).GetNAME();
								}
							}
						}
					}

					//hot time
					UIGrid grid_buff = GetControlComponent<UIGrid>("Buff", gameObject);
					if(grid_buff != null)
					{
						// Starts false each pass and turns true once a buff that was active at the
						// start of its check is found inactive; after that it stays true for the
						// pass, and the buff grid is then hidden at the end of the loop.
						bool bAllBuffNone = false;
						for(int index = 0, cnt = grid_buff.transform.childCount; index < cnt; index++)
						{
							Transform buff = grid_buff.transform.GetChild(index);
							if(buff != null)
							{
								GameObject obj = buff.gameObject;

								// Each child of the Buff grid is named after an ECompletionType
								// member; a name that is not a member falls back to None.
								ECompletionType eType = (ECompletionType)EnumHelper.EnumValue(
									typeof(ECompletionType), buff.name, ECompletionType.None.ToString());

								switch(eType)
								{
								// None and BuffEventShop never show in the buff grid; the event
								// shop has its own button in the side menu.
								case ECompletionType.None:
								case ECompletionType.BuffEventShop:
									{
										obj.SetActive(false);
									}
									break;
								case ECompletionType.BuffMonthly:
								case ECompletionType.BuffMonthlyPremium:
									{
										// The two monthly buff types each map to one fixed ID,
										// used for both the monthly info and the rebuy info
										// lookups.
										uint id = 0;

										if(eType == ECompletionType.BuffMonthly)
										{
											id = 1410028;
										}
										else if(eType == ECompletionType.BuffMonthlyPremium)
										{
											id = 1490014;
										}

										MonthlyInfo info = Root.Instance.UserInfo.GetMonthlyInfo(id);

										// No monthly info for this ID hides the icon without
										// changing bAllBuffNone.
										if(info == null)
										{
											obj.SetActive(false);
										}
										else
										{

											bool bOld = obj.activeSelf;
											// The icon is shown only when the info returned for
											// the ID carries the same ID.
											obj.SetActive(id == info.id);
											if(obj.activeSelf)
											{
												TimeSpan ts = TimeSpan.Zero;
												// The null check is on rewardExpiredTime while the
												// subtraction uses _rewardExpiredTime; with no
												// expiry the span stays zero and the icon is hidden
												// below.
												if(info.rewardExpiredTime != null)
												{
													ts = info._rewardExpiredTime - TimeHelper.GetServerCurrentTime();
												}

												// Example: an expiry 30 minutes after server time
												// shows the remaining time; once the expiry is
												// reached or passed the span is zero or negative and
												// the icon is hidden.
												if(TimeSpan.Zero < ts)
												{
													UILabel lbl = GetControlComponent<UILabel>("labelTime", obj);
													if(lbl != null)
													{
														lbl.text = TimeHelper.GetDiffTimeToCurrentTimeAnGetString(info._rewardExpiredTime);
													}
												}
												else
												{
													obj.SetActive(false);
												}
											}
											else if(bAllBuffNone == false)
											{
												bAllBuffNone = bOld;
											}

											// Refresh the tooltip only when it is open and
											// currently parented under this buff icon; it closes
											// if the icon has just been hidden.
											if(buffToolTip != null && buffToolTip.activeSelf
											   && buffToolTip.transform.parent.name == obj.name)
											{
												buffToolTip.SetActive(obj.activeSelf);
												if(buffToolTip.activeSelf)
												{
													UILabel lbl_desc = GetControlComponent<UILabel>("labelDesc", buffToolTip);
													if(lbl_desc != null)
													{
														TimeSpan ts = TimeSpan.Zero;

														// The rebuy time comes from the separate rebuy
														// record for the same ID; once that expiry is
														// reached, the text says rebuy is available now
														// instead of showing a time.
														RebuyInfo local = Root.Instance.UserInfo.GetRebuyLocalInfo(id);
														ts = local._expiredTime - TimeHelper.GetServerCurrentTime();

														string monthlyExpiredTime = TimeHelper.GetDiffTimeToCurrentTimeAnGetFullString(info._rewardExpiredTime);
														string rebuyExpiredTime = TimeHelper.GetDiffTimeToCurrentTimeAnGetFullString(local._expiredTime);
														if(TimeSpan.Zero >= ts)
														{
															rebuyExpiredTime = Localization.instance.Get("UI_LABEL_REBUY_NOW");
														}

														// The localized format for each monthly type takes
														// two arguments: the monthly reward expiry first and
														// the rebuy text second.
														lbl_desc.text = string.Format(
															Localization.instance.Get("UI_LABEL_BUFF_" + eType.ToString()),
															monthlyExpiredTime, rebuyExpiredTime);
													}
												}
											}
										}
									}
									break;
								default:
									{
										bool bOld = obj.activeSelf;
										// A hot-time buff shows while HotTime reports it exists.
										// Attendance has an extra gate: the server type must be
										// Developer or below in the enum, or boot camp must be
										// completed.
										obj.SetActive(HotTime.isExist(eType) && (eType == ECompletionType.Attendance ? 
										    Root.Instance.buildSettings.serverType <= BuildSettings.ServerType.Developer || addBuffActive : true));

										if(obj.activeSelf)
										{
											UILabel lbl = GetControlComponent<UILabel>("labelTime", obj);
											if(lbl != null)
											{
												// The remaining-time text is rebuilt on every pass,
												// so the label counts down in 0.2 second steps.
												lbl.text = HotTime.GetRemainTimeToString(eType, 0, false);
											}

											UISprite icon = GetControlComponent<UISprite>("CharImg", obj);
											if(icon != null)
											{
												icon.spriteName = HotTime.GetIcon(eType, 0);
											}
										}
										else if(bAllBuffNone == false)
										{
											bAllBuffNone = bOld;
										}

										// Same tooltip refresh as for the monthly buffs, with the
										// description chosen by buff type exactly as OnPressBuff
										// chooses it, so an open tooltip stays consistent with
										// what the press showed.
										if(buffToolTip != null && buffToolTip.activeSelf
										   && buffToolTip.transform.parent.name == obj.name)
										{
											buffToolTip.SetActive(obj.activeSelf);
											if(buffToolTip.activeSelf)
											{
												UILabel lbl_desc = GetControlComponent<UILabel>("labelDesc", buffToolTip);

												// Bonus character gacha uses the bonus format with
												// the buff's localized name, purchase add item uses
												// the same format with the HotTime title, and every
												// other type uses the general format with a rate as
												// third argument.
												if(eType == ECompletionType.BuffBonusCharacterGacha)
												{
													if (lbl_desc != null)
														lbl_desc.text = string.Format(
														Localization.instance.Get("UI_LABEL_BUFF_DESC_BONUS_CHAR"), 
														HotTime.GetRemainTimeToString(eType, 0, true), 
														Localization.instance.Get("UI_LABEL_BUFF_" + eType.ToString()));
												}
												else if(eType == ECompletionType.BuffPurchaseAddItem)
												{
													if (lbl_desc != null)
														lbl_desc.text = string.Format(
														Localization.instance.Get("UI_LABEL_BUFF_DESC_BONUS_CHAR"), 
														HotTime.GetRemainTimeToString(eType, 0, true), 
														HotTime.GetTitle(eType, 0));
												}
												else
												{
													if (lbl_desc != null)
														lbl_desc.text = string.Format(
														Localization.instance.Get("UI_LABEL_BUFF_DESC"), 
														HotTime.GetRemainTimeToString(eType, 0, true), 
														Localization.instance.Get("UI_LABEL_BUFF_" + eType.ToString()), 
														HotTime.GetRate(eType, 0));
												}
											}
										}

										// While the gacha ratio popup opened by
										// OnClickBuffCharacterGachaRatioUp is showing, its
										// remaining time is refreshed here, and it closes when
										// that buff's icon goes inactive.
										if(buffPopup != null && buffPopup.activeSelf)
										{
											if(eType == ECompletionType.BuffCharacterGachaRatioUp)
											{
												buffPopup.SetActive(obj.activeSelf);
												if(buffPopup.activeSelf)
												{
													UILabel lbl_desc = GetControlComponent<UILabel>("labelDesc", buffPopup);
													if(lbl_desc != null)
													{
														lbl_desc.text = string.Format(
															Localization.instance.Get("UI_LABEL_BUFF_GACHA_DESC"),
															HotTime.GetRemainTimeToString(eType, 0, true));
													}
												}
											}
										}
									}
									break;
								}
							}
						}

						// The grid repositions every pass because icons may have been shown or
						// hidden above.
						grid_buff.repositionNow = true;
						grid_buff.gameObject.SetActive(!bAllBuffNone);
					}

					// DungeonEvent
					if(btnDungeonEvent != null)
					{
						// The dungeon event button follows HotTimeDungeon, and a tooltip left open
						// on it closes when the event ends.
						btnDungeonEvent.SetActive(HotTimeDungeon.isExist);
						if(btnDungeonEvent.activeSelf)
						{
							UILabel lbl = GetControlComponent<UILabel>("labelTime", btnDungeonEvent);
							if(lbl != null)
							{
								lbl.text = HotTimeDungeon.remainTimeString;
							}
						}

						if(buffToolTip != null && buffToolTip.activeSelf
						   && buffToolTip.transform.parent.name == btnDungeonEvent.name)
						{
							buffToolTip.SetActive(btnDungeonEvent.activeSelf);
						}
					}
					// Stored only after a full pass, so the next pass waits another 0.2 seconds
					// from now.
					updateBuffTime = Time.realtimeSinceStartup;
				}
			}
		}
	}

	/// <summary>
	/// Shows the shared tooltip for a pressed buff icon, fills its text, sizes its background to
	/// the text and places it beside the icon so it stays on screen.
	/// </summary>
	void OnPressBuff(GameObject go)
	{
		ECompletionType eType = (ECompletionType)EnumHelper.EnumValue(
			typeof(ECompletionType), go.name, ECompletionType.None.ToString());

		if(buffToolTip != null)
		{
			// Monthly types pass this test without a HotTime check because their state comes from
			// the monthly info instead; "DungeonEvent" is matched by the object name.
			if(HotTime.isExist(eType) || go.name == "DungeonEvent" 
			   || eType == ECompletionType.BuffMonthly 
			   || eType == ECompletionType.BuffMonthlyPremium)
			{
				//move to go's position
				Transform tf = buffToolTip.transform;
				// Reparenting under the pressed icon is what lets Update find this tooltip again
				// through its parent's name.
				tf.parent = go.transform;
				tf.localPosition = Vector3.zero;
				tf.localScale = Vector3.one;
				
				buffToolTip.SetActive(true);
				UILabel lbl_desc = GetControlComponent<UILabel>("labelDesc", buffToolTip);
				if(lbl_desc != null)
				{
					// The branch order matters: monthly types are tested first, then bonus gacha,
					// then the dungeon event name, then purchase add item, with the general format
					// as the fallback.
					if(eType == ECompletionType.BuffMonthly || eType == ECompletionType.BuffMonthlyPremium)
					{
						uint id = 0;
						if(eType == ECompletionType.BuffMonthly)
						{
							id = 1410028;
						}
						else if(eType == ECompletionType.BuffMonthlyPremium)
						{
							id = 1490014;
						}

						RebuyInfo local = Root.Instance.UserInfo.GetRebuyLocalInfo(id);
						MonthlyInfo info = Root.Instance.UserInfo.GetMonthlyInfo(id);

						// Same rebuy rule as in Update: a reached or passed rebuy expiry replaces
						// the time text with the rebuy-now message.
						TimeSpan ts = local._expiredTime - TimeHelper.GetServerCurrentTime();

						string monthlyExpiredTime = TimeHelper.GetDiffTimeToCurrentTimeAnGetFullString(info._rewardExpiredTime);
						string rebuyExpiredTime = TimeHelper.GetDiffTimeToCurrentTimeAnGetFullString(local._expiredTime);
						if(TimeSpan.Zero >= ts)
						{
							rebuyExpiredTime = Localization.instance.Get("UI_LABEL_REBUY_NOW");
						}

						lbl_desc.text = string.Format(
							Localization.instance.Get("UI_LABEL_BUFF_" + eType.ToString()),
							monthlyExpiredTime, rebuyExpiredTime);
					}
					else if(eType == ECompletionType.BuffBonusCharacterGacha)
					{
						lbl_desc.text = string.Format(
							Localization.instance.Get("UI_LABEL_BUFF_DESC_BONUS_CHAR"), 
							HotTime.GetRemainTimeToString(eType, 0, true), 
							Localization.instance.Get("UI_LABEL_BUFF_" + eType.ToString()));
					}
					else if(go.name == "DungeonEvent")
					{
						lbl_desc.text = Localization.instance.Get("UI_LABEL_DUNGEON_EVENT_DESC");
					}
					else if(eType == ECompletionType.BuffPurchaseAddItem)
					{
						lbl_desc.text = string.Format(
							Localization.instance.Get("UI_LABEL_BUFF_DESC_BONUS_CHAR"), 
							HotTime.GetRemainTimeToString(eType, 0, true), 
							HotTime.GetTitle(eType, 0));
					}
					else
					{
						lbl_desc.text = string.Format(
							Localization.instance.Get("UI_LABEL_BUFF_DESC"), 
							HotTime.GetRemainTimeToString(eType, 0, true),
							Localization.instance.Get("UI_LABEL_BUFF_" + eType.ToString()), 
							HotTime.GetRate(eType, 0));
					}

					//resize Background
					VariableBackground customBackGround = GetControlComponent<VariableBackground>("Background", buffToolTip);
					Bounds bottomBound;
					if(customBackGround != null)
					{
						// The background is resized to the label's bounds measured in the
						// tooltip's space, with 40 passed as the second argument to Variable.
						bottomBound = NGUIMath.CalculateRelativeWidgetBounds(tf, lbl_desc.transform);
						customBackGround.Variable(bottomBound.size, 40f, false, false);
					}

					Vector3 variableSize = customBackGround.variable;
					
					//set offset(size + 1/2 icon)
					float adjustX = 0;
					float adjustY = 0;
					float ReviseValue = 0f;
					
					GameObject objIcon = GetControlGameObject("imgIcon", go);
					Bounds iconBound;
					if(objIcon != null)
					{
						iconBound = NGUIMath.CalculateRelativeWidgetBounds(tf.parent, objIcon.transform);

						// The offset is the background size plus half the icon size, pointed
						// toward the world origin. Example: a background 200 wide and an icon 80
						// wide give 240, which becomes -240 when the icon lies at positive world
						// x.
						adjustX = variableSize.x + (iconBound.size.x * 0.5f);
						
						if (tf.parent.position.x > 0)
						{
							adjustX *= -1;
						}
						
						adjustY = variableSize.y + (iconBound.size.y * 0.5f);
						
						if (tf.parent.position.y > 0)
						{
							adjustY *= -1;
						}
					}

					//check outside
					if(UICamera.currentCamera != null)
					{
						Vector3 point;
						Vector3 currentCamPos;
						Camera cameraM = UICamera.currentCamera;
						// The offset is converted to a world point through the tooltip's transform
						// and then to viewport coordinates, where 0 to 1 on each axis is on
						// screen.
						point = tf.TransformPoint(adjustX, adjustY, 0);
						currentCamPos = cameraM.WorldToViewportPoint(point);
						
						if (currentCamPos.x < 0 || currentCamPos.x > 1 ||
						    currentCamPos.y < 0 || currentCamPos.y > 1)
						{
							// ReviseValue is 0, so an offscreen point is clamped to the screen
							// edge; the tooltip is moved there and its new local position replaces
							// the offset.
							currentCamPos.x = Mathf.Clamp(currentCamPos.x, ReviseValue, (1 - ReviseValue) );
							currentCamPos.y = Mathf.Clamp(currentCamPos.y, ReviseValue, (1 - ReviseValue) );
							tf.position = cameraM.ViewportToWorldPoint(currentCamPos);
							adjustX = tf.localPosition.x;
							adjustY = tf.localPosition.y;
						}
						
						// Half the background size is taken back off in the opposite direction.
						// With the example above, -240 plus 100 gives -140, and on the other side
						// 240 minus 100 gives 140.
						if(tf.parent.position.x > 0)
						{
							adjustX = adjustX + (variableSize.x * 0.5f);
						}
						else
						{
							adjustX = adjustX - (variableSize.x * 0.5f);
						}
						
						if(tf.parent.position.y > 0)
						{
							adjustY = adjustY + (variableSize.y * 0.5f);
						}
						else
						{
							adjustY = adjustY - (variableSize.y * 0.5f);
						}
						
						tf.localPosition = new Vector3(adjustX, adjustY, 0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only hides the tooltip; it stays parented under the last pressed icon until the next press
	/// moves it.
	/// </summary>
	void OnReleaseBuff(GameObject go)
	{
		if(buffToolTip != null)
		{
			buffToolTip.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the gacha ratio buff popup and rebuilds its character list, doing nothing when the
	/// popup is missing or the buff is no longer active.
	/// </summary>
	void OnClickBuffCharacterGachaRatioUp(GameObject go)
	{
		ECompletionType eType = ECompletionType.BuffCharacterGachaRatioUp;
		
		if(buffPopup != null && HotTime.isExist(eType))
		{
			buffPopup.SetActive(true);
			UIGrid grid = GetControlComponent<UIGrid>("Grid", buffPopup);
			if(grid != null)
			{
				// The grid is emptied before cloning, so pressing again does not add a second set
				// of portraits.
				GameObjectHelper.DestroyAllChild(grid.gameObject);
				GameObject goRoot = GetControlGameObject("Character", buffPopup);
				if(goRoot != null)
				{
					foreach(string icon in HotTime.GetIcons(eType, 0))
					{
						// The "Character" child of the popup is the template; one active clone per
						// icon name is put under the grid with zero position and unit scale.
						GameObject obj = Instantiate(goRoot, Vector3.zero, Quaternion.identity) as GameObject;
						obj.SetActive(true);
						Transform tf = obj.transform;
						tf.parent = grid.transform;
						tf.localPosition = Vector3.zero;
						tf.localScale = Vector3.one;
						
						UISprite img = GetControlComponent<UISprite>("CharImg", obj);
						if(img != null)
						{
							img.spriteName = icon;
						}
					}
				}
				grid.repositionNow = true;
			}
			
			UILabel lblTitle = GetControlComponent<UILabel>("labelTitle", buffPopup);
			if(lblTitle != null)
			{
				lblTitle.text = Localization.instance.Get("UI_LABEL_BUFF_" + eType.ToString());
			}
			
			UILabel lblNotice = GetControlComponent<UILabel>("labelNotice", buffPopup);
			if(lblNotice != null)
			{
				lblNotice.text = Localization.instance.Get("UI_LABEL_BUFF_GACHA_NOTICE");
			}
			
			UILabel lblDesc = GetControlComponent<UILabel>("labelDesc", buffPopup);
			if(lblDesc != null)
			{
				lblDesc.text = string.Format(
					Localization.instance.Get("UI_LABEL_BUFF_GACHA_DESC"),
					HotTime.GetRemainTimeToString(eType, 0, true));
			}
		}
	}

	void OnClickDungeonEvent(GameObject go)
	{
		UIWindowManager.Instance.OnShowUIWindow("DungeonEvent", true);
	}

	/// <summary>
	/// Opens the selection window that matches the type of the currently opened battle area; types
	/// other than the ones in the switch do nothing.
	/// </summary>
	void OnClickEnterDungeon(GameObject go)
	{
		uint battleAreaID = GameHelper.GetOpenedBattleAreaID();

		DataBattleArea dataBattleArea = DataBattleArea.GetByID(battleAreaID);
		if (dataBattleArea == null)
		{
			Debug.LogError("Not Exist BattleArea" + battleAreaID);
			return;
		}

		// A closed battle area shows a message instead of opening anything.
		if (dataBattleArea.GetOPEN_FLAG() == false)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_NOTEXIST_DUNGEON", "CONFIRM");
			return;
		}

		switch ((EBattleAreaType)(int)dataBattleArea.GetTYPE())
		{
			case EBattleAreaType.BattleWave:
				{
					var ui = UIWindowManager.Instance.GetUIWindowComponent<UISelectDungeonNew>();
					if (ui.SetDungeon(dataBattleArea.GetID()))
					{
						ui.gameObject.SetActive(true);
					}
				}
				break;

			case EBattleAreaType.ItemDungeon:
				{
					Dictionary<uint, DataDungeon> dicDungeon = GameHelper.GetDungeonByBattleAreaID(dataBattleArea.GetID());
					// Item dungeons must have at least one dungeon in the area, otherwise the
					// click is logged and ignored.
					if (dicDungeon.Count <= 0)
					{
						Debug.LogError("Not Exist ItemDungeon" + dataBattleArea.GetID());

						return;
					}

					var ui = UIWindowManager.Instance.GetUIWindowComponent<UISelectDungeonNew>();
					if (ui.SetDungeon(dataBattleArea.GetID()))
					{
						ui.gameObject.SetActive(true);
					}
				}
				break;

			case EBattleAreaType.SingleRaid:
			case EBattleAreaType.MultiRaid:
				{
					Dictionary<uint, DataDungeon> dicDungeon = GameHelper.GetDungeonByBattleAreaID(dataBattleArea.GetID());
					if (dicDungeon.Count <= 0)
					{
						Debug.LogError("Not Exist RaidDungeon" + dataBattleArea.GetID());
						return;
					}

					// Raids take the first dungeon in the dictionary's enumeration order. The
					// static is set before the window object is activated.
					UIRaid.DungeonID = (int)dicDungeon.Values.ToList()[0].GetID();

					var ui = UIWindowManager.Instance.GetUIWindowComponent<UIRaid>();
					ui.gameObject.SetActive(true);
				}
				break;
		}
	}

	/// <summary>
	/// Fills the quest panel from the episode completion tied to the last dungeon of the opened
	/// battle area, then updates the serve quest button.
	/// </summary>
	void RefreshQuest()
	{
		// 기본 퀘스트
		uint battleAreaID = GameHelper.GetOpenedBattleAreaID();

		DataDungeon dataCurrentDungeon = GameHelper.GetLastDungeonByBattleAreaID(battleAreaID);

		if (dataCurrentDungeon != null)
		{
			DataCompletion dataCompletion = null;

			DataBattleArea dataBattleArea = dataCurrentDungeon.GetBATTLEAREA_ID();
			if (dataBattleArea != null && dataBattleArea.GetOPEN_FLAG())
			{
				Dictionary<uint, DataCompletion> dicDataCompletion = DataCompletion.GetDicDataCompletion();
				// Picks the first Episode category completion whose CONDITION string equals the
				// dungeon ID as text; when there is none, or the battle area is closed, the title
				// shows "-" and a no-completion message.
				foreach (KeyValuePair<uint, DataCompletion> kvp in dicDataCompletion)
				{
					if (kvp.Value.GetCATEGORY() != (uint)ECompletionCategory.Episode)
					{
						continue;
					}

					if (kvp.Value.GetCONDITION() == dataCurrentDungeon.GetID().ToString())
					{
						dataCompletion = kvp.Value;
						break;
					}
				}											
			}

			UILabel lblTitle = GetControlComponent<UILabel>("labelTitle", goQuest);
			if (lblTitle != null)
			{
				lblTitle.text = (dataCompletion == null) ? "-" : dataCompletion.GetNAME();
			}

			UILabel lblDesc = GetControlComponent<UILabel>("labelDesc", goQuest);
			if (lblDesc != null)
			{
				lblDesc.text = (dataCompletion == null) ? Localization.instance.Get("MSG_NOTEXIST_BATTLEAREA_COMPLETION") : dataCompletion.GetDESC();
			}

			UILabel lblPG = GetControlComponent<UILabel>("labelPG", goQuest);
			if (lblPG != null)
			{
				if (dataCompletion != null)
				{
					// Progress comes from the enum ID of UserInfo.LastDungeonID split on '_',
					// which needs at least six parts with the fifth numeric. Example:
					// "A_B_C_D_3_10" shows "2 / 10", the fifth part minus one over the sixth.
					string		strDungeonEnumID = DataDungeon.GetEnumIDByID((uint)Root.Instance.UserInfo.LastDungeonID);
					string[]	strDungeonEnumAry = strDungeonEnumID.Split('_');

					lblPG.text = (int.Parse(strDungeonEnumAry[4]) - 1).ToString() + " / " + strDungeonEnumAry[5];
				}
				else
				{
					lblPG.text = "/";
				}
			}

			GameObject objShowServeQuest = GetControlGameObject("btnShowServeQuest", goQuest);
			if (objShowServeQuest != null)
			{
				objShowServeQuest.SetActive(true);
			}
		}
		RefreshServeQuestButton();
	}

	/// <summary>
	/// Shows the serve quest button and the "New" tween while UIServeQuest has quests; with none it
	/// hides the button, the tween and the serve quest panel.
	/// </summary>
	void RefreshServeQuestButton()
	{
		GameObject objTween = GetControlGameObject("Tween", goQuest);
		XSUIState stateTween = GetControlGameObject("State", objTween).GetComponent<XSUIState>();

		if (goServrQuest != null)
		{
			if (goServrQuest.GetComponent<UIServeQuest>().GetServeQuestCount() > 0)
			{
				objTween.SetActive(true);
				btnShowServeQuest.SetActive(true);
				stateTween.SetActive("New");
			}
			else
			{
				objTween.SetActive(false);
				btnShowServeQuest.SetActive(false);
				goServrQuest.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the hero event button only when the user has a hero event, and fills its portrait from
	/// the first character reward whose value parses to an existing actor.
	/// </summary>
	void RefreshHeroEvent()
	{
		if(null == btnHeroEvent)
		{
			return;
		}

		btnHeroEvent.SetActive((null != Root.Instance.UserInfo && Root.Instance.UserInfo.haveHeroEvent));
		if(btnHeroEvent.activeSelf)
		{
			UIHeroEvent.ShowDescription();
			DataHeroEvent data = DataHeroEvent.GetByID((uint)Root.Instance.UserInfo.heroEventID);
			if(null != data)
			{
				for(int p = 0; p < data.GetREWARD_TYPECount(); p++)
				{
					if(data.GetREWARD_TYPE(p) == (uint)EGoodsType.Character)
					{
						uint actorid = 0;

						// Reward values that do not parse as an unsigned number are skipped, and
						// so are IDs with no actor data.
						if(uint.TryParse(data.GetREWARD_VALUE(p), out actorid))
						{
							DataActor actor = DataActor.GetByID(actorid);

							if(actor != null)
							{
								GameObject scaleFactorImg = GetControlGameObject("ScaleFactorImg", btnHeroEvent);

								if(null != scaleFactorImg)
								{
									string portraitname = actor.GetPORTRAIT_NAME();

									if(string.IsNullOrEmpty(portraitname) == false)
									{
										GameObject prefab = ResourceHelper.Load("Prefab/UI/" + portraitname, true) as GameObject;
										if(null != prefab)
										{
											// The old portrait under ScaleFactorImg is removed
											// before the loaded prefab is put there on the LobbyUI
											// layer with a reset transform.
											GameObjectHelper.DestroyAllChild(scaleFactorImg);

											GameObjectHelper.ChangeLayersRecursively(prefab, "LobbyUI");
											prefab.transform.parent = scaleFactorImg.transform;
											prefab.transform.localPosition = Vector3.zero;
											prefab.transform.localScale = Vector3.one;
											prefab.transform.localRotation = Quaternion.Euler(Vector3.zero);
										}
									}
								}

								UISprite grd = GetControlComponent<UISprite>("GradeImg", btnHeroEvent);

								if(null != grd)
								{
									grd.gameObject.SetActive(false);
								}

								UILabel lbl = GetControlComponent<UILabel>("labelDday", btnHeroEvent);

								if(null != lbl)
								{
									lbl.gameObject.SetActive(false);
								}
								// Stops at the first usable character reward, so later character
								// rewards never replace the portrait.
								break;
							}
						}
					}
				}
			}
			else
			{
				// No hero event data for the user's event ID hides the button again.
				btnHeroEvent.SetActive(false);
			}
		}
	}

	void RefreshFriendListFB()
	{
		if(null == btnFaceBookFriend)
		{
			return;
		}
	
		// The Facebook friend button is shown only for a Facebook login.
		btnFaceBookFriend.SetActive((GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin));
	}

	/// <summary>
	/// Decides whether the boot camp button shows from category 7 completions: type 2 entries count
	/// as notices, and other entries whose opening achievement is one of those notices count as
	/// linked completions.
	/// </summary>
	void RefreshBootCamp()
	{
		if(null == btnBootCamp)
		{
			return;
		}

		bool actived = false;

		List<CompletionInfo> compi = Root.Instance.UserInfo.GetCompletionByCategory(7);
		List<CompletionInfo> noticeCompletionInfo = new List<CompletionInfo>();
		List<CompletionInfo> completionCompletionInfo = new List<CompletionInfo>();

		for(int n = 0; n < compi.Count; n++)
		{
			// A linked completion is matched only against notices met earlier in the list, so list
			// order decides which entries are linked.
			if(compi[n].type == 2)
			{
				noticeCompletionInfo.Add(compi[n]);
				continue;
			}
			DataCompletion dc = compi[n].dataCompletion;
			if(dc.GetOPEN_ACHIEVEMENT_ID() != null)
			{
				for(int i = 0; i < noticeCompletionInfo.Count; i++)
				{
					if(noticeCompletionInfo[i].id == dc.GetOPEN_ACHIEVEMENT_ID().GetID())
					{
						completionCompletionInfo.Add(compi[n]);
					}
				}
			}
		}

		// lastReachedNotice ends as the highest index of a reached notice. It also stays 0 when none is
		// reached, so with a single notice the check below treats it as reached.
		int lastReachedNotice = 0;
		for(int i = 0; i < noticeCompletionInfo.Count; i++)
		{
			if(noticeCompletionInfo[i].count >= noticeCompletionInfo[i].dataCompletion.GetCOUNT())
			{
				lastReachedNotice = i;
			}
		}

		// Example: with three notices of which only the first two are reached, the last reached
		// index is 1, below 2, so the button shows. With every notice reached, it shows only while
		// some linked completion is under its required count. With no notices at all, 0 is at
		// least -1 and there are no linked completions, so the button hides.
		if(lastReachedNotice >= noticeCompletionInfo.Count - 1)
		{
			for(int i = 0; i < completionCompletionInfo.Count; i++)
			{
				if(completionCompletionInfo[i].count < completionCompletionInfo[i].dataCompletion.GetCOUNT())
				{
					actived = true;
				}
			}
		}
		else
		{
			actived = true;
		}
		
		btnBootCamp.SetActive(actived);
	}

	/// <summary>
	/// Every two seconds this checks IsAttendanceCheck; while it is set the coroutine restarts
	/// itself by name, and once it clears the boot camp popup is shown.
	/// </summary>
	IEnumerator popupbootcamp()
	{
		yield return new WaitForSeconds(2f);
		if(Root.Instance.UserInfo.IsAttendanceCheck)
		{
			StartCoroutine("popupbootcamp");
		}
		else
		{
			bootcampPopup.SetActive(true);
		}
	}

	void RefreshPartySkillNotice()
	{
	}

	/// <summary>
	/// Refreshes the portrait, the location text and progress slider, the user info block and the
	/// guerrilla shop button; nothing runs without Root or UserInfo.
	/// </summary>
	void RefreshInfo()
	{
		{
			if(Root.Instance == null || Root.Instance.UserInfo == null)
			{
				return;
			}
				
			if (portrait != null)
			{
				// The portrait state is chosen by the nation enum's name.
				portrait.SetActive(((ENation)Root.Instance.UserInfo.SelectedNation).ToString());
			}
			
			// A LastDungeonID of zero or below leaves the location label and slider as they were.
			if (Root.Instance.UserInfo.LastDungeonID > 0)
			{
				DataDungeon data = DataDungeon.GetByID((uint)Root.Instance.UserInfo.LastDungeonID);
				
				if (data != null)
				{
					labelLocation.text = data.GetBATTLEAREA_ID().GetNAME();

					string strDungeonEnumID = DataDungeon.GetEnumIDByID(data.GetID());
					string[] strDungeonEnumAry = strDungeonEnumID.Split('_');
					
					// Location reads as battle area name, then "(fifth/sixth)" from the dungeon
					// enum ID parts, then the localized region difficulty in brackets; unlike the
					// quest panel, the fifth part is shown without subtracting one.
					labelLocation.text += "(" + strDungeonEnumAry[4] + "/" + strDungeonEnumAry[5] + ")";
					
					labelLocation.text += "[" + Localization.instance.Get(((ERegionDifficulty)(int)data.GetBATTLEAREA_ID().GetREGION_ID().GetDIFFICULTY()).ToString()) + "]";

					// The slider goes from 0 to the fifth part, out of the sixth part; for parts 3
					// and 10 it fills to 3 of 10.
					sliderlocation.Setup(0, int.Parse(strDungeonEnumAry[4]), int.Parse(strDungeonEnumAry[5]));
					sliderlocation.Play();
				}
				else
				{
					labelLocation.text = Localization.instance.Get("UI_LABEL_WELCOME");
					sliderlocation.slider.sliderValue = 0f;
				}
				
				
			}
				
			// userInfo setting
			SetUserInfo(userInfo);

			if (btnGuerillaShop != null)
			{
				// The guerrilla shop button shows when the user has that special shop and is not
				// visiting; Update later hides it once the shop is no longer available.
				if ((Root.Instance.UserInfo.GetSpecialShop(ESpecialShopType.Guerrilla) != null) && !Root.IsVisitUser)
				{
					btnGuerillaShop.SetActive(true);
				}
				else
				{
					btnGuerillaShop.SetActive(false);
				}
			}
		}
	}

	void RefreshFanSite()
	{
		if(null == btnFanSite)
		{
			return;
		}
		// The fan site button shows whenever the server property URL differs from the empty
		// string.
		btnFanSite.SetActive(NetworkManager.Instance.ServerProperty.FanSiteUrl != string.Empty);
	}

	/// <summary>
	/// Fills the profile block found under the userInfo field with nickname, level, VIP, nation
	/// flag, experience bar and arena title.
	/// </summary>
	public void SetUserInfo(GameObject go)
	{
		UILabel lblArenaTitle = GetLabel("ArenaTitleValue",  userInfo);
		UILabel lblUserNickName = GetLabel("UserNickName",  userInfo);
		UILabel lblUserLevel = GetLabel("UserLevel", userInfo);
		UILabel lblUserVip = GetLabel("VIP", userInfo);
		UIFilledSprite UserNation = GetSprite("Nation", userInfo) as UIFilledSprite;
		UIFilledSprite ArenaTitle = GetSprite("ArenaTitle", userInfo) as UIFilledSprite;
		
		UISlider UserExp = GetSlider("UserExp", userInfo);
		UILabel UserExpText = GetLabel("UserExp", UserExp.gameObject);

		lblUserNickName.text = Root.Instance.UserInfo.Nickname;
		lblUserLevel.text = "LV. " + Root.Instance.UserInfo.Level;
		lblUserVip.text = "VIP " + Root.Instance.UserInfo.VipLevel;
		
		if (UserNation != null)
		{
			UserNation.spriteName = ((ENation)Root.Instance.UserInfo.SelectedNation).ToString();
			UserNation.MakePixelPerfect();
		}

		// Level 0 shows a fixed "0/1" empty bar.
		if (0 == Root.Instance.UserInfo.Level)
		{
			UserExp.GetComponent<XSUIAnimatedSlider>().Setup(0, 1, 0);//preView Mode
			UserExpText.text = "0/1";//preView Mode
		}
		else
		{
			// Experience shown is progress within the current level. Example: total exp 1500,
			// maximum exp of level 4 of 1200 and 500 needed at level 5 give "300/500" at level 5.
			UserExpText.text = (Root.Instance.UserInfo.Exp - GameHelper.GetMaxExpByUserLevel(Root.Instance.UserInfo.Level - 1))
				+ "/" + GameHelper.GetUserLevelUpNeedExp(Root.Instance.UserInfo.Level).ToString();

			UserExp.GetComponent<XSUIAnimatedSlider>().Setup(Root.Instance.UserInfo.Exp - GameHelper.GetMaxExpByUserLevel(Root.Instance.UserInfo.Level - 1),
															 GameHelper.GetUserLevelUpNeedExp(Root.Instance.UserInfo.Level),
															 Root.Instance.UserInfo.Exp - GameHelper.GetMaxExpByUserLevel(Root.Instance.UserInfo.Level - 1));

			UserExpText.text = (Root.Instance.UserInfo.Exp - GameHelper.GetMaxExpByUserLevel(Root.Instance.UserInfo.Level - 1))
							   + "/" + GameHelper.GetUserLevelUpNeedExp(Root.Instance.UserInfo.Level).ToString();
		}

		// Arena titles below TENBOYS leave the title sprite and label unchanged; otherwise the
		// sprite name uses two digits, so title 7 becomes "Rank_07".
		if (Root.Instance.UserInfo.ArenaTitle >= (int)EArenaTitle.TENBOYS)
		{
			ArenaTitle.spriteName = "Rank_" + Root.Instance.UserInfo.ArenaTitle.ToString("D2");
			lblArenaTitle.text = Localization.Localize("ARENA_" + ((EArenaTitle)Root.Instance.UserInfo.ArenaTitle).ToString());
		}
		
		
	}

	void OnShowMaterialCraft(DataMaterial data, UIMaterialCraft.CallbackFinishCraft callback)
	{
		if(data != null)
		{
			// The target ID and the static finish callback are both set before the craft window is
			// activated.
			uiMaterial.targetID = data.GetID();
			UIMaterialCraft.callbackFinishCraft = callback;
			
			uiMaterial.gameObject.SetActive(true);
		}
	}

	void OnShowAllCraft(uint id, UIMaterialCraft.CallbackFinishCraft callback)
	{		
		// An ID of 0 is ignored.
		if(id != 0)
		{	
			uiMaterial.targetID = id;
			UIMaterialCraft.callbackFinishCraft = callback;
			
			UIWindowManager.Instance.OnShowUIWindow("MaterialCraft", true);
			
			// For materials, the help topic follows the enum ID prefix: "M_E_" opens the material
			// upgrade help and any other prefix opens the character grade help; the broadcast does
			// not require a listener.
			if(GameHelper.GetGoodsTypeByID(id) == EGoodsType.Material)
			{
				string materialEnumID = DataMaterial.GetEnumIDByID(id);
				
				if(materialEnumID.StartsWith("M_E_"))
				{
					//equipment
					Messenger<string, string, string>.Broadcast("OnShowHelp", "Material","Upgrade", string.Empty, MessengerMode.DONT_REQUIRE_LISTENER);
				}
				else
				{
					//character
					Messenger<string, string, string>.Broadcast("OnShowHelp", "Character","Grade", string.Empty, MessengerMode.DONT_REQUIRE_LISTENER);
				}
			}
		}
	}

	void OnShowMaterialNavigate(DataMaterial data)
	{
		if(data != null)
		{

		}
	}

	/// <summary>
	/// Toggles the serve quest panel and switches the tween state to "On" or "Off" to match; the
	/// button refresh afterwards can close the panel again when there are no serve quests.
	/// </summary>
	void OnClickShowServeQuest()
	{
		XSUIState stateTween = GetControlGameObject("Tween", goQuest).GetComponent<XSUIState>();

		goServrQuest.SetActive(!goServrQuest.activeSelf);

		if (goServrQuest.activeSelf)
		{
			stateTween.SetActive("On");
		}
		else
		{
			stateTween.SetActive("Off");
		}

		RefreshServeQuestButton();
	}

	void OnClickViewNationSkill(GameObject go)
	{
		UIWindowManager.Instance.OnShowUIWindow("NationSkillInfo");
	}

	void OnClickDailyDungeon(GameObject go)
	{
		// Dungeon, arena and treasure island entries return silently when
		// IsEnterContentByLastDungeon reports the content as locked.
		if(Root.Instance.UserInfo.IsEnterContentByLastDungeon(EContentsByLastDungeon.Daily) == false)
		{
			return;
		}

		UIWindowManager.Instance.OnShowUIWindow("DailyDungeon");
	}

	void OnClickArena(GameObject go)
	{
		if(Root.Instance.UserInfo.IsEnterContentByLastDungeon(EContentsByLastDungeon.Arena) == false)
		{
			return;
		}
		
		UIWindowManager.Instance.OnShowUIWindow("Arena");
	}

	void OnClickArenaByAlly(GameObject go)
	{
		if(Root.Instance.UserInfo.IsEnterContentByLastDungeon(EContentsByLastDungeon.Arena) == false)
		{
			return;
		}

		UIWindowManager.Instance.OnShowUIWindow("Arena");
		// Opens the arena first and then broadcasts the ally battle click, so the arena window is
		// already shown when the broadcast is sent.
		Messenger<GameObject>.Broadcast("OnClickAllyBattle", go);
	}

	void OnClickHeroTournament(GameObject go)
	{
		// The tournament needs its content to be open and the user level to reach the server-set
		// minimum read from the "maxes" extra info.
		if(false == GameHelper.isOpenContents(EContentsByUserLevel.HeroTournament.ToString()))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_UNDER_CONSTRUCTION", "CONFIRM");
			return;
		}

		int minUserLevel = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "heroTournamentLimitUserLevel");
		
		if(Root.Instance.UserInfo.Level < minUserLevel)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", string.Format(Localization.instance.Get("ERROR_GAME_ENTER_TOURNAMENT"), minUserLevel), "CONFIRM");
			return;
		}

		UIWindowManager.Instance.OnShowUIWindow("HeroTournament");
	}

	void OnClickRaid(GameObject go)
	{
		UIWindowManager.Instance.OnShowUIWindow("SelectRaid");
	}

	void OnClickRaidMulti(GameObject go)
	{
		UIWindowManager.Instance.OnShowUIWindow("SelectRaid");
		// The raid selection window is opened before the single or multi selection is broadcast.
		Messenger<GameObject>.Broadcast("OnClickSelectMulti", go);
	}

	void OnClickRaidSingle(GameObject go)
	{
		UIWindowManager.Instance.OnShowUIWindow("SelectRaid");
		Messenger<GameObject>.Broadcast("OnClickSelectSingle", go);
	}

	void OnClickTreasureIsland(GameObject go)
	{
		if(Root.Instance.UserInfo.IsEnterContentByLastDungeon(EContentsByLastDungeon.Treasure) == false)
		{
			return;
		}

		// Treasure island data is fetched from the server only when none is cached; the callback
		// then opens the window, and later clicks open it straight away.
		if(Root.Instance.UserInfo.TreasureIslandInfo == null)
		{
			NetworkManager.Instance.Call<Action<Hashtable>>(OnNetworkCallback_GetTreasureIsland, "TreasureIslandService.getTreasureIsland");
		}
		else
		{
			UIWindowManager.Instance.OnShowUIWindow("TreasureIsland");
		}
	}

	void OnClickPartySkill(GameObject go)
	{
		UIWindowManager.Instance.OnShowUIWindow("PartySkillInfo");
	}

	void OnClickAllyCount(GameObject go)
	{
		GameObject uiAlly = UIWindowManager.Instance.OnShowUIWindow("Ally").gameObject;
		uiAlly.GetComponent<UIAlly>().SetReservationTab(UIAlly.Tab.Recommend);
	}

	void OnClickAllyPresent(GameObject go)
	{
		GameObject uiAlly = UIWindowManager.Instance.OnShowUIWindow("Ally").gameObject;
		uiAlly.GetComponent<UIAlly>().SetAllyTab(UIAlly.Tab.My);
	}

	void OnClickFaceBookOnClickAllyPresent(GameObject go)
	{
		// Without a Facebook login, both Facebook buttons call CallBinding instead of opening the
		// friend window.
		if (GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin)
		{
			GameObject uiFBFriend = UIWindowManager.Instance.OnShowUIWindow("FaceBookFriend").gameObject;
			uiFBFriend.GetComponent<UIFBFriend>().SetAllyTab(UIFBFriend.Tab.UnInstalled, false);
		}
		else
		{
			GFSDKManager.Instance.CallBinding();
		}
	}

	void OnClickFaceBookSendStamina(GameObject go)
	{
		if (GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin)
		{
			GameObject uiFBFriend = UIWindowManager.Instance.OnShowUIWindow("FaceBookFriend").gameObject;
			uiFBFriend.GetComponent<UIFBFriend>().SetAllyTab(UIFBFriend.Tab.Installed, false);
		}
		else
		{
			GFSDKManager.Instance.CallBinding();
		}

	}

	void OnClickBookCharacterPosting(GameObject go)
	{
		GameObject uiFBFriend = UIWindowManager.Instance.OnShowUIWindow("CollectionBook").gameObject;
		uiFBFriend.GetComponent<UICharacterBook>().ChangeBookTab(UICharacterBook.Book.Character, true);

	}

	/// <summary>
	/// Hides the background and the earth object.
	/// </summary>
	void OnBottomPosition()
	{
		if (null != goBackground)
		{
			goBackground.SetActive(false);
		}
		
		if (null != goEarth)
		{
			goEarth.SetActive(false);
		}
	}
	
	void OnTopPosition()
	{
		if (null != goBackground)
		{
			goBackground.SetActive(true);
		}
		
		if (null != goEarth)
		{
			goEarth.SetActive(true);
		}
		// Coming back to the top position restores those objects and asks the square characters,
		// menu navigation and top menu to refresh; the broadcasts do not require listeners.
		Messenger.Broadcast("OnRefreshSquareCharacters", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("RefreshButtonMenuNavigation", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
	}

	void OnClickEvent(GameObject go)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
		}
	}

	void OnClickAttendanceCheck(GameObject go)
	{
		UIWindowManager.Instance.OnShowUIWindow("AttendanceCheck");

		// A ReturnCount from 1 to 14 also opens the comeback window over the attendance check.
		if (Root.Instance.UserInfo.ReturnCount > 0 && Root.Instance.UserInfo.ReturnCount < 15)
		{

			UIWindowManager.Instance.OnShowUIWindow("Comeback");
		}
	}

	void OnClickEventShop(GameObject go)
	{
		// The event shop opens only while the BuffEventShop hot time exists.
		if(HotTime.isExist(ECompletionType.BuffEventShop))
		{
			UISpecialShop ui = UIWindowManager.Instance.GetUIWindowComponent<UISpecialShop>("SpecialShop");
			ui.Set(ESpecialShopType.Event);
			
			UIWindowManager.Instance.OnShowUIWindow("SpecialShop");
		}
	}

	void OnClickHeroEvent(GameObject go)
	{
		if(null != Root.Instance.UserInfo && Root.Instance.UserInfo.haveHeroEvent)
		{
			UIWindowManager.Instance.OnShowUIWindow("EventPage");
		}
		else
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", Localization.instance.Get("MSG_ERROR_NOTEXIST_EVENT"), "CONFIRM");
		}
	}

	void OnClickChangeCharacter(GameObject go)
	{
	}

	void OnClickBackVisitUser(GameObject go)
	{
		// Leaves the visited user's lobby by switching the scene's Lobby manager back to the LOBBY
		// state.
		Lobby uiManager = Root.Instance.GetUIManager("[Scene] Lobby") as Lobby;
		uiManager.ChangeState(Lobby.State.LOBBY);
	}

	void OnClickGuerillaShop(GameObject go)
	{
		UISpecialShop ui = UIWindowManager.Instance.GetUIWindowComponent<UISpecialShop>("SpecialShop");
		ui.Set(ESpecialShopType.Guerrilla);
		
		UIWindowManager.Instance.OnShowUIWindow("SpecialShop");
	}

    void OnClickInventory(GameObject go)
    {
        // Shows the character at the landing deck position of the current deck; the second
        // argument to SetChar is true only when not visiting.
        CharInfo user = Root.Instance.UserInfo.GetCurrentDeckInfo().GetCharInfos()[(int)EDeckPos.Landing];

        // 내 캐릭터 창 띄우기
        uiCharacterDetailInfo.SetChar(user, !Root.IsVisitUser);

        UIWindowManager.Instance.OnShowUIWindow("CharacterDetailInfo");
    }

	void OnClickNormalShop(GameObject go)
	{
		UISpecialShop ui = UIWindowManager.Instance.GetUIWindowComponent<UISpecialShop>("SpecialShop");
		
		// When Set refuses the normal shop, the first normal shop entry explains why: its user
		// level limit if the user is below it, otherwise its required last dungeon.
		if(ui.Set(ESpecialShopType.Normal))
		{
			UIWindowManager.Instance.OnShowUIWindow("SpecialShop");
		}
		else
		{
			List<DataSpecialShop> list = GameHelper.GetSpecialShopListByType(ESpecialShopType.Normal);

			if(list[0].GetLIMIT_USER_LEVEL() > Root.Instance.UserInfo.Level)
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM",
				                                             string.Format(Localization.instance.Get("MSG_ERROR_ENTER_SPECIALSHOP_USERLEVEL"), list[0].GetLIMIT_USER_LEVEL()), 
				                                             "CONFIRM");	
			}
			else
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", 
				                                             string.Format(Localization.instance.Get("MSG_ERROR_ENTER_SPECIALSHOP_LASTDUNGEON_ID"), list[0].GetLAST_DUNGEON_ID().GetNAME()), 
				                                             "CONFIRM");	
			}
		}
	}

	void OnNetworkCallback_GetTreasureIsland(Hashtable result)
	{
		// The treasure island info is created on first use, then filled from the "treasure" table
		// in the response.
		if(Root.Instance.UserInfo.TreasureIslandInfo == null)
		{
			Root.Instance.UserInfo.TreasureIslandInfo = new TreasureIslandInfo();
		}
		Root.Instance.UserInfo.TreasureIslandInfo.Set( (Hashtable)result["treasure"]);
		UIWindowManager.Instance.OnShowUIWindow("TreasureIsland");
	}

	/// <summary>
	/// Rebuilds the boss quest reward list: one entry for a single reward, or one entry per reward
	/// for a package, plus an experience entry when userExp is positive.
	/// </summary>
	public void RefreshRewardItem( EGoodsType type, string value, int userExp = 0 )
	{
		bossQuestRewardList.ClearItems();

		if ( type == EGoodsType.Package  )
		{
			uint id;
			// A package value that is not numeric is treated as an enum ID and resolved to a
			// package ID; an ID missing from the package table adds no entries.
			if(!uint.TryParse(value, out id))
			{
				id = DataPackage.GetIDByEnumID(value);
			}

			DataPackage data;

			if(DataPackage.GetDicDataPackage().TryGetValue(id, out data))
			{
				for(int n = 0; n < data.GetREWARD_TYPECount(); n++)
				{
					GameObject item = bossQuestRewardList.AddItem(n.ToString(), gameObject);
					item.SetActive(true);
					if(data.GetREWARD_TYPE(n) == (uint)EGoodsType.Material)
					{
						// Material reward values hold "id,count". Example: "123,5" passes "123"
						// and a count of 5.
						string[] str = data.GetREWARD_VALUE(n).Split(',');
						RefreshRewardItemValue(item, (EGoodsType)(int)data.GetREWARD_TYPE(n), str[0], int.Parse(str[1]));
					}
					else
					{
						RefreshRewardItemValue(item, (EGoodsType)(int)data.GetREWARD_TYPE(n), data.GetREWARD_VALUE(n));
					}
				}
			}
		}
		else
		{
			GameObject item = bossQuestRewardList.AddItem(type.ToString(), gameObject);
			item.SetActive(true);

			if(type == EGoodsType.Material)
			{
				string[] str = value.Split(',');
				RefreshRewardItemValue(item, type, str[0], int.Parse(str[1]));
			}
			else
			{
				RefreshRewardItemValue(item, type, value);
			}
		}

		// Experience gets its own entry named "UserExp" with the amount on its first label.
		if(userExp > 0)
		{
			GameObject item = bossQuestRewardList.AddItem( "UserExp", gameObject );
			item.SetActive(true);

			XSUIState[] iconState = item.GetComponentsInChildren<XSUIState>(true);
			
			if( iconState.Length > 0 )
			{
				GameObject iconRoot = iconState[0].SetActive( "UserExp" );
				
				if( iconRoot == null )
				{
					// When the state has no "UserExp" child, the method returns here and the list
					// is not repositioned.
					return;
				}

				UILabel[] labels = iconRoot.GetComponentsInChildren<UILabel>(true);
				
				if( labels != null && labels.Length > 0 )
				{
					labels[0].text = userExp.ToString();
					labels[0].gameObject.SetActive( true );
				}
			}
		}

		bossQuestRewardList.OnReposition();
	}

	/// <summary>
	/// Sets up one reward entry: selects the child state named after the goods type, writes the
	/// value on its first label for goods types, and fills a character or item frame for
	/// characters, equipment and materials.
	/// </summary>
	void RefreshRewardItemValue(GameObject go, EGoodsType type, string value, int count = 0)
	{
		XSUIState[] iconState = go.GetComponentsInChildren<XSUIState>(true);
		
		if( iconState.Length > 0 )
		{
			// Only the first XSUIState found, inactive ones included, is switched.
			GameObject iconRoot = iconState[0].SetActive( type.ToString() );
			
			if( iconRoot == null )
			{
				return;
			}
			
			UILabel[] labels = iconRoot.GetComponentsInChildren<UILabel>(true);
			
			if( labels != null && labels.Length > 0 && GameHelper.IsGoods( type ) )
			{
				labels[0].text = value;
				labels[0].gameObject.SetActive( true );
			}
			
			if(type == EGoodsType.Character)
			{
				UICharacterFrameLow[] charframes = iconRoot.GetComponentsInChildren<UICharacterFrameLow>(true);
				
				if( charframes != null && charframes.Length > 0 )
				{
					uint intValue;
					
					// Each frame ID is taken as a number when possible, otherwise looked up from
					// the enum ID.
					if(!uint.TryParse(value, out intValue))
					{
						intValue = GameHelper.GetIDByEnumID(value);
					}
					
					UIManagerHelper.SetCharacterFrameLowByID( charframes[0].gameObject, intValue, false, true );
				}
			}
			else if(type == EGoodsType.Equipment)
			{
				UIItemFrame[] itemframes = iconRoot.GetComponentsInChildren<UIItemFrame>(true);
				
				if( itemframes != null && itemframes.Length > 0 )
				{
					uint intValue;
					
					if(!uint.TryParse(value, out intValue))
					{
						intValue = GameHelper.GetIDByEnumID(value);
					}
					
					// Equipment always shows a count of 1, while materials use the count passed
					// in.
					UIManagerHelper.SetItemFrame( itemframes[0].gameObject, intValue, 1, true );
				}
			}
			else if(type == EGoodsType.Material)
			{
				UIItemFrame[] itemframes = iconRoot.GetComponentsInChildren<UIItemFrame>(true);
				
				if( itemframes != null && itemframes.Length > 0 )
				{
					uint intValue;
					
					if(!uint.TryParse(value, out intValue))
					{
						intValue = GameHelper.GetIDByEnumID(value);
					}
					
					UIManagerHelper.SetItemFrame( itemframes[0].gameObject, intValue, count, true );
				}
			}
		}
	}

	/// <summary>
	/// Hides the recommend button when the user has reached the server's recommendation maximum or
	/// the client is on a review server; nothing here sets it active.
	/// </summary>
	public void RefreshFriendRecommend()
	{
		if( (Root.Instance.UserInfo != null && Root.Instance.UserInfo.Recommendation >= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "recommendation"))
		    || NetworkManager.isReviewServer)
		{
			if(btnFriendRecommend != null)
			{
				btnFriendRecommend.SetActive(false);
			}
		}
	}

	void CompleteTutorial()
	{
		if(goTutorialArrow != null)
		{
			goTutorialArrow.SetActive(true);
		}
	}

	void OnClickRequestAlly(GameObject go)
	{
		// Request checks run in order: own ally list full, pending requests at the server maximum,
		// then the visited user already being an ally.
		if(Root.Instance.UserInfo.GetMyAllyList().Count >= Root.Instance.UserInfo.MaxAllyCount)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_ALLY_MAX_ALLY_COUNT", "CONFIRM");
			return;
		}
		
		if(Root.Instance.UserInfo.GetRequestAllyList().Count >= NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "allyRequestCount"))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_ALLY_MAX_APPLY_COUNT", "CONFIRM");
			return;
		}
		
		if(Root.Instance.UserInfo.GetAllyByAccountKey(Root.VisitUserKey) != null)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "ERROR_GAME_ALLY_ALREADY", "CONFIRM");
			return;
		}
		
		NetworkManager.Instance.Call<Action<Hashtable>>(OnNetworkCallback_ApplyAlly,"AllyService.applyAlly",Root.VisitUserKey);
	}
	
	void OnNetworkCallback_ApplyAlly(Hashtable result)
	{
		// A nonzero allyKey in the response means a request was sent and the ally is stored as
		// Request; zero means the two are now allied and it is stored as Allied.
		uint allyKey = uint.Parse((string)result["allyKey"]);
		
		AllyInfo ainfo = new AllyInfo();
		ainfo.Key = Root.VisitUserKey;
		
		if(allyKey != 0)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_SEND_MAIL_SUCCEEDED", "CONFIRM");
			
			ainfo.State = EAllyStateType.Request;
		}
		else
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_ALLY_APPLIED", "CONFIRM");
			
			ainfo.State = EAllyStateType.Allied;
		}
		
		Root.Instance.UserInfo.AddAlly(ainfo);
		// The request button hides after either outcome, since the visited user is now in the
		// local ally list.
		btnRequestAlly.SetActive(false);
	}
}
