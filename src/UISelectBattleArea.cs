/*
 * Drives a region map screen where the player picks a difficulty, scrolls through five districts
 * and opens battle, item or raid areas. SetBattleArea is the hub: it resolves the region at the
 * chosen difficulty and sorts its battle areas by type into areaList. It also works out the
 * furthest unlocked district, binds the region's drag panel, trigger and cursor, and redraws all
 * three area groups. Dragging or the previous and next buttons change selectedDistrict through
 * SelectDistrict, which redraws the battle-wave buttons. OnEnable seeds the screen from the last
 * battle when no region is set, and may play a clear animation on buttons that RefreshBattleArea
 * records, while click handlers open dungeon, raid and ally windows.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class UISelectBattleArea : UIManager
{
	/// <summary>
	/// Only _EASY through _HARD are walked by the loops below; each name, underscore included, is
	/// matched as a substring of a region's enum ID.
	/// </summary>
	public enum LevelOfDifficulty
	{
		_EASY,
		_NORMAL,
		_HARD,
		_VERYHARD,
	}
	
	/// <summary>
	/// selectedDifficulty is the difficulty on screen; lastDifficulty is the highest of the first
	/// three that SetBattleArea found explorable.
	/// </summary>
	private LevelOfDifficulty selectedDifficulty;
	private LevelOfDifficulty lastDifficulty;
	/// <summary>
	/// Indexed by (int)LevelOfDifficulty, so RefreshDifficulty needs at least three entries here.
	/// </summary>
	public UICheckbox[] difficultyCheckbox;

	public XSUIState regionState;
	public UILabel[] labelExp;
	
	private UIDraggablePanel dragPanel;
	private UICenterOnChild recenter;
	private XSUIState triggerDistrict;
	private GameObject cursor;

	/// <summary>
	/// One bucket per battle area type, indexed by the type's integer value; SetBattleArea
	/// allocates or clears all six before filling them, so a type value of 6 or more would fall
	/// outside the array.
	/// </summary>
	private List<DataBattleArea>[] areaList = new List<DataBattleArea>[6];
		
	/// <summary>
	/// Collects every XSUIEnumIDItem under the named group, inactive ones included, and orders them
	/// by their GameObject name read as an integer, so index i lines up with the i-th area of the
	/// ID-sorted data; a name that is not a number sorts as 0.
	/// </summary>
	private List<XSUIEnumIDItem> GetAreaObject(string name, GameObject parent)
	{
		GameObject goGroup = GetControlGameObject(name, parent);
		XSUIEnumIDItem[] itemList = goGroup.GetComponentsInChildren<XSUIEnumIDItem>(true);
		List<XSUIEnumIDItem> list = itemList.ToList();
		list.Sort((l,r)=>{
			int lValue = 0;
			int rValue = 0;
			int.TryParse(l.gameObject.name, out lValue);
			int.TryParse(r.gameObject.name, out rValue);
			return lValue - rValue;
		});
		return list;
	}
	
	private GameObject goRegion;
	public GameObject goQuest;
	/// <summary>
	/// Region ID at the current difficulty; it stays 0 until SetBattleArea finds a region, and
	/// OnEnable uses that 0 to decide whether to seed from the last battle.
	/// </summary>
	private uint ID;
	/// <summary>
	/// Zero-based index of the furthest district holding an opened battle-wave area, or -1 when
	/// none is opened.
	/// </summary>
	private int lastDistrict;
	/// <summary>
	/// Zero-based district on screen, kept within 0 to 4 by SelectDistrict and the previous and
	/// next buttons.
	/// </summary>
	private int selectedDistrict;
	
	/// <summary>
	/// Scans the battle-wave bucket for the first area whose enum ID has a third underscore part
	/// that, read as a one-based number, equals selectedDistrict + 1, and returns that area's ID,
	/// or 0 when none matches; with selectedDistrict 2 the first area whose part reads 3 or 03 is
	/// returned.
	/// </summary>
	public uint currentDistrictBattleAreaID
	{
		get
		{
			for (int i = 0, iMax = areaList[(int)EBattleAreaType.BattleWave].Count; i < iMax; ++i)
			{
				DataBattleArea area = areaList[(int)EBattleAreaType.BattleWave][i];
				if (area != null)
				{
					string[] splits = DataBattleArea.GetEnumIDByID(area.GetID()).Split('_');
					int district = 0;
					if (int.TryParse(splits[2], out district))
					{
						if (selectedDistrict == district - 1)
						{
							return area.GetID();
						}
					}
				}
			}
			
			return 0;
		}
	}
	
	void Awake() 
	{
		base.Awake();
	}
	
	public override void RefreshLabels()
	{
		base.RefreshLabels();
	}

#region recenter
	/// <summary>
	/// Set while a button-driven scroll runs and cleared in OnFinishRecenter; it blocks further
	/// previous and next clicks and keeps Update tracking the district.
	/// </summary>
	private bool isDragging = false;
	/// <summary>
	/// Each frame while the panel moves, whether by touch, by a button scroll or by its spring
	/// settling, the district at the panel's start index is selected, so the area buttons follow
	/// the scroll live.
	/// </summary>
	void Update()
	{
		if (dragPanel != null)
		{
			SpringPanel springPanel = dragPanel.GetComponent<SpringPanel>();
			if (dragPanel.isDragging || isDragging || (springPanel != null && springPanel.enabled))
			{
				SelectDistrict(dragPanel.GetStartIndex(true));
			}
		}
	}
	
	/// <summary>
	/// When no region is set yet, the district, difficulty and region are taken from the last
	/// battle's dungeon before anything is drawn; otherwise the stored state is redrawn as is. It
	/// relies on dragPanel and triggerDistrict having been bound by a SetBattleArea call.
	/// </summary>
	void OnEnable()
	{
		float delay = 1.5f;
		
		if(ID == 0) 
		{
			BattleInfo battleInfo = GameDataManager.Instance.GetBattleInfo();
			if (battleInfo != null )
			{
				DataBattleArea areaData = battleInfo.DataDungeon.GetBATTLEAREA_ID();
				// The area's enum ID carries the one-based district in its third underscore part;
				// subtracting one gives the zero-based index, so a part reading 3 selects index 2.
				string[] splits = DataBattleArea.GetEnumIDByID(areaData.GetID()).Split('_');
				int district = 0;
				if (int.TryParse(splits[2], out district))
				{
					selectedDistrict = district - 1;
				}
				DataRegion regionData = areaData.GetREGION_ID();
				string regionID = DataRegion.GetEnumIDByID(regionData.GetID());
				// The first of the three difficulty names found in the region enum ID wins; a
				// region naming none of them keeps the previous selectedDifficulty.
				for (LevelOfDifficulty i = LevelOfDifficulty._EASY; i <= LevelOfDifficulty._HARD; ++i)
				{
					if (regionID.Contains(i.ToString()))
					{
						selectedDifficulty = i;
						break;
					}
				}
				
				// Passing false keeps the district and difficulty just read instead of jumping to
				// the furthest unlocked ones, and on this path the clear animation waits 2.5
				// seconds instead of 1.5.
				SetBattleArea(battleInfo.DataDungeon.GetBATTLEAREA_ID().GetREGION_ID().GetID(), false);
				delay = 2.5f;
			}
		}
		
		RefreshDifficulty();
		SetLabelExp();
		UIManagerHelper.SetDragPanelIndex(dragPanel.gameObject, selectedDistrict);
		// The format pads the index to two digits, so index 2 activates the trigger state named
		// 02.
		triggerDistrict.SetActive(string.Format("{0:00}", selectedDistrict));
		if (AreaClearSequence.isShow)
			StartCoroutine(ShowClearSequence(delay));
				
		Refresh();
		
		RefreshQuest();
	}
	
	private void OnDisable()
	{
		if (AreaClearSequence.isShow)
			StopCoroutine(ShowClearSequence(0));
		
		// Clears the shared clear-sequence state whenever the screen closes, whether or not the
		// animation has finished.
		AreaClearSequence.Reset();
	}
	
	/// <summary>
	/// Labels 0, 1 and 2 take the clear EXP of the first dungeon, in dictionary order, whose
	/// eDungeonID name starts with E, N or H; any label past index 2, or one with no matching
	/// dungeon, reads EXP 0.
	/// </summary>
	private void SetLabelExp()
	{
		for(int i = 0; i < labelExp.Length; i++)
		{
			int exp = 0;
			
			foreach (var data in DataDungeon.GetDicDataDungeon().Values)
			{
				if(i == 0 && ((DataDungeon.eDungeonID)((int)data.GetID())).ToString()[0] =='E')
				{
					exp = data.GetCLEAR_EXP();
					break;
				}
				else if(i == 1 && ((DataDungeon.eDungeonID)((int)data.GetID())).ToString()[0] =='N')
				{
					exp = data.GetCLEAR_EXP();
					break;
				}
				else if(i == 2 && ((DataDungeon.eDungeonID)((int)data.GetID())).ToString()[0] =='H')
				{
					exp = data.GetCLEAR_EXP();
					break;
				}
			}
			
			labelExp[i].text = "EXP " + exp;
		}
	}
	
	/// <summary>
	/// Returns the region enum ID with the first contained difficulty name removed, the base that
	/// SetBattleArea and RefreshDifficulty append a difficulty to; a hypothetical AREA_NORMAL gives
	/// AREA. An enum ID naming none of the three difficulties gives an empty string.
	/// </summary>
	private string Id2Region(uint id)
	{
		string strRegion = DataRegion.GetEnumIDByID(id);
		for (LevelOfDifficulty i = LevelOfDifficulty._EASY; i <= LevelOfDifficulty._HARD; ++i)
		{
			if (strRegion.Contains(i.ToString()))
			{
				return strRegion.Replace(i.ToString(), string.Empty);
			}
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Indexes above 4 are ignored and an unchanged index does nothing, so Update can call this
	/// every frame while only a real change switches the trigger state and redraws the buttons.
	/// </summary>
	private void SelectDistrict(int district)
	{
		if (district > 4)
		{
			return;
		}
		
		if (district != selectedDistrict)
		{
			selectedDistrict = district;
			triggerDistrict.SetActive(string.Format("{0:00}", selectedDistrict));
			RefreshBattleArea();
		}
	}
	
	/// <summary>
	/// Called by UICenterOnChild when centering ends; it clears the scroll lock and commits the
	/// district that ended up centered.
	/// </summary>
	void OnFinishRecenter()
	{
		isDragging = false;
		
		int district = UIManagerHelper.GetDragPanelIndex(dragPanel.gameObject);
		SelectDistrict(district);
	}
#endregion
	
#region Set
	/// <summary>
	/// Rebuilds the screen for a region; regionID may name any difficulty, since only its base name
	/// is used. With initLastBattleArea true the difficulty and district jump to the furthest
	/// unlocked ones, and with false the current selectedDifficulty and selectedDistrict are kept,
	/// which the difficulty buttons and OnEnable rely on.
	/// </summary>
	public void SetBattleArea(uint regionID, bool initLastBattleArea = true)
	{
		string strRegion = Id2Region(regionID);
		LevelOfDifficulty difficulty;
		string id;
		// The loop visits all three, so lastDifficulty ends at the highest explorable one; if none
		// is explorable it keeps its earlier value.
		for (difficulty = LevelOfDifficulty._EASY; difficulty <= LevelOfDifficulty._HARD; ++difficulty)
		{
			id = strRegion + difficulty.ToString();
			if (GameHelper.isExplorableRegion(DataRegion.GetIDByEnumID(id)))
			{
				lastDifficulty = difficulty;
			}
		}
		
		if (initLastBattleArea)
		{
			selectedDifficulty = lastDifficulty;
		}
		
		DataRegion regionData = DataRegion.GetByEnumID(strRegion+selectedDifficulty.ToString());
		// A missing region leaves ID at 0, and the area lookup then runs for ID 0.
		ID = regionData == null ? 0 : regionData.GetID();
		List<KeyValuePair<uint, DataBattleArea>> battleAreaList = GameHelper.GetBattleAreaByRegionID(ID).ToList(); 

		// Ascending ID order means each bucket, and the district scan below, go from the lowest
		// area ID upward.
		battleAreaList.Sort((l, r)=>{return (int)(l.Value.GetID() - r.Value.GetID());});
		
		int i;
		for (i = 0; i < areaList.Length; ++i)
		{
			if (areaList[i] == null)
			{
				areaList[i] = new List<DataBattleArea>();
			}
			else
			{
				areaList[i].Clear();
			}
		}
		
		foreach( var data in battleAreaList)
		{
			areaList[(int)data.Value.GetTYPE()].Add(data.Value);
		}
		
		// Starting at -1 keeps every district locked when no battle-wave area qualifies.
		lastDistrict = -1;

		uint currentBattleAreaID = GameHelper.GetOpenedBattleAreaID();
		// Every area with an ID up to the opened one and an open flag overwrites lastDistrict with
		// its zero-based district, so after the ascending scan it holds the district of the
		// highest such area; opened areas in districts 1, 1 and 2 leave 1.
		for (i = 0; i < areaList[(int)EBattleAreaType.BattleWave].Count; ++i)
		{
			uint areaID = areaList[(int)EBattleAreaType.BattleWave][i].GetID();
			DataBattleArea area = DataBattleArea.GetByID(areaID);
			
			if (areaID <= currentBattleAreaID
				&& area != null && area.GetOPEN_FLAG())
			{
				string[] splits = DataBattleArea.GetEnumIDByID(areaID).Split('_');
				if (int.TryParse(splits[2], out lastDistrict))
				{
					lastDistrict -= 1;
				}
			}
		}
		
		if (initLastBattleArea)
		{
			selectedDistrict = lastDistrict;
		}
		
		// The panel, list, trigger and cursor are looked up under the state object activated for
		// the base region name, so they are rebound on every call and must be in place before the
		// refreshes below.
		goRegion = regionState.SetActive(strRegion);
		dragPanel = GetControlComponent<UIDraggablePanel>("QuarterList", goRegion);
		dragPanel.Init();
		recenter = GetControlComponent<UICenterOnChild>("listQuarter", goRegion);
		recenter.onFinished = OnFinishRecenter;
		triggerDistrict = GetControlComponent<XSUIState>("Trigger", goRegion);
		cursor = GetControlGameObject("CharacterSlot", goRegion);
		
		RefreshDistrict();
		RefreshBattleArea();
		RefreshItemArea();
		RefreshRaidArea();
	}
	
	/// <summary>
	/// For each of the three difficulties, ticks only the selected one and, when that difficulty of
	/// the current region is not explorable, shows it Locked and disables its collider so it cannot
	/// be clicked.
	/// </summary>
	private void RefreshDifficulty()
	{
		for (LevelOfDifficulty difficulty = LevelOfDifficulty._EASY; difficulty <= LevelOfDifficulty._HARD; ++difficulty)
		{
			string region = Id2Region(ID) + difficulty.ToString();
			bool bValue = GameHelper.isExplorableRegion(DataRegion.GetIDByEnumID(region));
			// optionCanBeNone is raised only while isChecked is written so a grouped checkbox can
			// be set unchecked, then lowered again.
			difficultyCheckbox[(int)difficulty].optionCanBeNone = true;
			difficultyCheckbox[(int)difficulty].isChecked = selectedDifficulty == difficulty;
			difficultyCheckbox[(int)difficulty].optionCanBeNone = false;
			
			XSUIState state = difficultyCheckbox[(int)difficulty].GetComponentInChildren<XSUIState>();
			state.SetActive(!bValue ? "Locked" : "Normal");
			
			BoxCollider box = difficultyCheckbox[(int)difficulty].GetComponent<BoxCollider>();
			box.enabled = bValue;
		}
	}
	
	/// <summary>
	/// Each child of the centering list is named by its district number, which is compared directly
	/// with lastDistrict; a child whose name is not a number stays locked.
	/// </summary>
	private void RefreshDistrict()
	{
		for (int i = 0; i < recenter.transform.childCount; ++i)
		{
			Transform child = recenter.transform.GetChild(i);
			XSUIState state = GetControlComponent<XSUIState>("State", child.gameObject);
			int district = 0;
			if (int.TryParse(child.name, out district)
				&& district <= lastDistrict)
			{
				state.SetActive("UnLock");
			}
			else
			{
				state.SetActive("Locked");
			}
		}
	}
	
	private GameObject goClearSequencePrevious;
	private GameObject goClearSequenceNext;
	
	/// <summary>
	/// Plays the area-clear animation after delay seconds: a clear effect starts at the previous
	/// area's button and its Clear mark appears a second later, then the next area's button is
	/// activated with a spawn effect and the cursor is moved and shown. It reads
	/// goClearSequencePrevious and goClearSequenceNext only after the delay, so a RefreshBattleArea
	/// call in between changes or nulls the buttons it animates.
	/// </summary>
	System.Collections.IEnumerator ShowClearSequence(float delay)
	{
		BattleInfo battleInfo = GameDataManager.Instance.GetBattleInfo();
		
		yield return new WaitForSeconds(delay);
		if (goClearSequencePrevious != null)
		{
			GameObject clearEffect = ResourceHelper.Load("Prefab/Effect/UI/Eff_ClearArea") as GameObject;
			// Effects come from the pool named GUI; the tween is made relative by starting at the
			// spawned position and adding the prefab's own end offset.
			Transform effect = PathologicalGames.PoolManager.Pools["GUI"].Spawn(clearEffect.transform, Vector3.zero, Quaternion.identity);
			effect.transform.localScale = Vector3.one;
			effect.transform.position = goClearSequencePrevious.transform.position;
			
			TweenPosition tw = effect.GetComponent<TweenPosition>();
			if (tw != null)
			{
				tw.from = effect.transform.localPosition;
				TweenPosition temp = clearEffect.GetComponent<TweenPosition>();
				if (temp != null)
				{
					tw.to = temp.to + tw.from;
				}
			}
			
			yield return new WaitForSeconds(1.0f);
			// The button's grandparent is the list item whose Clear mark RefreshBattleArea hid for
			// the current sequence ID.
			GetControlGameObject("Clear", goClearSequencePrevious.transform.parent.parent.gameObject).SetActive(true);
		}
		
		if (goClearSequenceNext != null)
		{
			XSUIState state = GetControlComponent<XSUIState>("BtnState", goClearSequenceNext.transform.parent.gameObject);
			GameObject go = state.SetActive("Active");
			
			GameObject spawnEffect = ResourceHelper.Load("Prefab/Effect/UI/Eff_SpawnArea") as GameObject;
			Transform effect = PathologicalGames.PoolManager.Pools["GUI"].Spawn(spawnEffect.transform, Vector3.zero, Quaternion.identity);
			effect.transform.localScale = Vector3.one;
			effect.transform.position = goClearSequenceNext.transform.position;
			cursor.transform.localPosition = state.transform.parent.localPosition;
			cursor.SetActive(true);
		}
		
		AreaClearSequence.Reset();
		yield return null;
	}
	
	/// <summary>
	/// Redraws every battle-wave button of the region and the district header. Each button gets its
	/// area's enum ID, a clear mark, a name, optional friend and star widgets, and one of three
	/// states: DeActive beyond the furthest unlocked district, Disable for areas not yet opened,
	/// otherwise Active or Disable by district and clear sequence. Along the way it records which
	/// buttons ShowClearSequence should animate.
	/// </summary>
	private void RefreshBattleArea()
	{
		// Reset first so only buttons matching the sequence IDs in this pass are recorded.
		goClearSequencePrevious = null;
		goClearSequenceNext = null;
		
		List<DataBattleArea> battleAreaList = areaList[(int)EBattleAreaType.BattleWave];
		BattleInfo battleInfo = GameDataManager.Instance.GetBattleInfo();

		List<XSUIEnumIDItem> list = GetAreaObject("BattleArea", goRegion);
		for(int i = 0; i < list.Count; ++i)
		{
			if(i < battleAreaList.Count)
			{
				uint id = battleAreaList[i].GetID();
				list[i].enumID = DataBattleArea.GetEnumIDByID(id);
				
				bool bCleared = GameHelper.isClearedBattleArea(id);
				
				GameObject obj = GetControlGameObject("Clear", list[i].gameObject);
				if(null != obj)
				{
					// The area being cleared in the sequence keeps its mark hidden so
					// ShowClearSequence can reveal it after its effect.
					obj.SetActive(bCleared && id != AreaClearSequence.currentID);
				}
				
				XSUIState state = GetControlComponent<XSUIState>("BtnState", list[i].gameObject);
				GameObject mapNotice = GetControlGameObject("MapNotice", list[i].gameObject);
				if (mapNotice != null)
				{
					mapNotice.SetActive(false);
				}

				string[] splits = list[i].enumID.Split('_');
				int district = 0;
				if (int.TryParse(splits[2], out district))
				{
					// district becomes zero-based; a third part that is not a number leaves it at
					// 0.
					district--;
				}
				UILabel areaName = GetControlComponent<UILabel>("labelName", state.gameObject);
				if (areaName != null)
				{
					// The label is the one-based district plus five times the region ID's last
					// digit divided by three, then the position within a group of four; zero-based
					// district 1, a region ID ending in 7 and index 5 give (1 + 1) + (7 / 3) * 5 =
					// 12 and 5 % 4 + 1 = 2, so 12-2 and the area name.
					areaName.text = ((district+1)+((battleAreaList[i].GetREGION_ID().GetID() %10) / 3) * 5) + "-" +((i % 4)+1) + " " + battleAreaList[i].GetNAME();
				}
				
				//For Facebook Friend
				bool bName = false;
				// With the FB login type a friend button is added once per item from a prefab,
				// kept hidden, and shown only when friend clear info exists for this area; its
				// picture comes from the lobby's texture cache when the lobby has it, otherwise it
				// is downloaded.
				if(GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin)
				{
					GameObject BtnFBList = GetControlGameObject("BtnFBList", list[i].gameObject);
					if(null == BtnFBList)
					{
						GameObject srcObj = ResourceHelper.Load("Prefab/UI/BtnFBList") as GameObject;
						if(srcObj != null)
						{
							srcObj.transform.localPosition = Vector3.zero;
							srcObj.transform.localRotation = Quaternion.identity;
							srcObj.transform.localScale = Vector3.one;
							
							BtnFBList = NGUITools.AddChild(list[i].gameObject, srcObj);
							BtnFBList.name = "BtnFBList";
						}
					}
					
					if(null != BtnFBList)
					{
						BtnFBList.SetActive(false);
						
						FB_FriendInfo info = GFSDKManager.Instance.StageClearFBFriend(id);
						if(null != info)
						{
							UIDownloadTexture dltex = BtnFBList.transform.FindChild("Texture").GetComponent<UIDownloadTexture>();
							if(null != dltex)
							{
								Lobby lobby = Root.Instance.GetUIManager("[Scene] Lobby") as Lobby;
								if(null != lobby)
								{
									if( lobby.dicTex.ContainsKey(info.data.URL) )
									{
										UITexture uitex = dltex.GetComponent<UITexture>();
										if(null != uitex)
										{
											uitex.mainTexture = lobby.dicTex[info.data.URL];
										}
									}
									else
									{
										dltex.DownloadTexture(info.data.URL);
									}
								}
								else
								{
									dltex.DownloadTexture(info.data.URL);
								}
									
								
								BtnFBList.SetActive(true);
								
								
								if(bName)
								{
									BtnFBList.transform.localPosition = new Vector3( 150, -10, -5);
								}
								else
								{
									BtnFBList.transform.localPosition = new Vector3( 90, -10, -5);
								}
							}
						}
					}
				}
				
				// The star widget is instantiated under the item once and reused on later
				// refreshes.
				GameObject areaStar = GetControlGameObject("AreaStar",list[i].gameObject);
				
				if(null == areaStar)
				{
					GameObject srcAreaStar = ResourceHelper.Load("Prefab/UI/AreaStar") as GameObject;
					if(srcAreaStar != null)
					{
						srcAreaStar.transform.localPosition = Vector3.zero;
						srcAreaStar.transform.localRotation = Quaternion.identity;
						srcAreaStar.transform.localScale = Vector3.one;
						
						areaStar = NGUITools.AddChild(list[i].gameObject, srcAreaStar);
						areaStar.name = "AreaStar";
					}
				}
				
				
				uint currentID = GameHelper.GetOpenedBattleAreaID();
				
				// The first branch covers districts past the furthest unlocked one, the second
				// covers areas with an ID above the opened one, and the rest are opened areas.
				if(district > lastDistrict)
				{
					state.SetActive("DeActive");
					if (areaStar != null)
					{
						areaStar.SetActive(false);
					}
				}
				else if(currentID < id)
				{
					state.SetActive("Disable");
					if (areaStar != null)
					{
						areaStar.SetActive(false);
					}
					
					DataDungeon bossDungeon = GameHelper.GetBossDungeonByBattleAreaID(id);
					
					EContentsByLastDungeon contents = GameHelper.GetOpenContentsByBattleAreaID(list[i].enumID);
					
					if(bossDungeon != null || contents != EContentsByLastDungeon.Max)
					{
						// The notice is built and configured only when the item has none yet;
						// later refreshes just show the existing one again, so its boss and alarm
						// contents stay as first set.
						if (mapNotice == null)
						{
							GameObject srcObj = ResourceHelper.Load("Prefab/UI/MapNotice") as GameObject;
							if(srcObj != null)
							{
								srcObj.transform.localPosition = Vector3.zero;
								srcObj.transform.localRotation = Quaternion.identity;
								srcObj.transform.localScale = Vector3.one;
								
								list[i].gameObject.SetActive(true);
								mapNotice = NGUITools.AddChild(list[i].gameObject, srcObj);
								mapNotice.name = "MapNotice";
							}
							
							XSUIState boss = GetControlComponent<XSUIState>("Boss", mapNotice);
							boss.gameObject.SetActive(bossDungeon != null);
							if (bossDungeon != null)
							{
								GameObject bossBtn = boss.SetActive(bossDungeon.GetSKYBOX_PREFAB_NAME());
								UIButtonMessage[] btnMessages = bossBtn.GetComponents<UIButtonMessage>();
								foreach (UIButtonMessage btnMessage in btnMessages)
								{
									// Retargeting the boss button's messages sends its clicks to
									// this component.
									btnMessage.target = this.gameObject;
								}
								
								GameObject option = GetControlGameObject("Option", bossBtn);
								if (option != null)
								{
									option.SetActive(selectedDifficulty == LevelOfDifficulty._EASY);
								}
							}
							
							XSUIState alarm = GetControlComponent<XSUIState>("Alarm", mapNotice);
							alarm.gameObject.SetActive(contents != EContentsByLastDungeon.Max);
							if (contents != EContentsByLastDungeon.Max)
							{
								alarm.SetActive(contents.ToString());
							}
						}
						mapNotice.SetActive(true);
					}
				}
				else
				{
					// An opened area is Active only in the selected district and when it is not
					// the one the clear sequence will activate; ShowClearSequence activates that
					// one itself.
					string action = (district == selectedDistrict && id != AreaClearSequence.nextID) ? "Active" : "Disable";
					GameObject go = state.SetActive(action);
					
					if (areaStar != null)
					{
						UIAreaStar star = areaStar.GetComponent<UIAreaStar>();
						star.SetStar(action, id);
					}
					
					// During a sequence the cursor sits on the area being cleared and shows only
					// once that button is found. Otherwise it moves to each opened area in turn,
					// so it ends on the last opened one in the list and shows only if that area is
					// not cleared.
					if (AreaClearSequence.isShow)
					{
						if (AreaClearSequence.currentID == id)
						{
							goClearSequencePrevious = go;
							cursor.transform.localPosition = list[i].transform.localPosition;
						}
						
						if (AreaClearSequence.nextID == id)
						{
							goClearSequenceNext = go;
						}
						
						cursor.SetActive(goClearSequencePrevious != null);
					}
					else
					{
						cursor.transform.localPosition = list[i].transform.localPosition;
						cursor.SetActive(!bCleared);
					}
				}
			}
			else
			{
				// Buttons beyond the data count are hidden.
				Debug.LogError(" secne's battleArea count more than data's BattleArea count");
				list[i].gameObject.SetActive(false);
			}
		}
		
		UILabel textLabel = GetControlComponent<UILabel>("AreaLabel", this.gameObject);
		if (textLabel != null)
		{
			// The title key joins the region enum ID and the one-based district in two digits, so
			// index 0 gives a key ending in _01.
			textLabel.text = DatabaseHelper.OnLocalization("TITLE_" + DataRegion.GetEnumIDByID(ID) + "_" + (selectedDistrict + 1).ToString("00"));
		}
		
		GameObject btnPrevious = GetControlGameObject("btnPrevious");
		// Five districts, indexes 0 to 4, bound the previous and next buttons.
		btnPrevious.SetActive(selectedDistrict > 0);
		
		GameObject btnNext = GetControlGameObject("btnNext");
		btnNext.SetActive(selectedDistrict < 4);
		
		GameObject btnTipBoard = GetControlGameObject("btnTipBoard", this.gameObject);
		if (btnTipBoard != null)
		{
			// The tip board shows only for unlocked districts.
			btnTipBoard.SetActive(selectedDistrict <= lastDistrict);
		}
	}

	/// <summary>
	/// Fills item dungeon buttons in order: an area opened by trigger is Active, others DeActive,
	/// and buttons without data are set DeActive rather than hidden. The name label is found under
	/// whichever state object was activated.
	/// </summary>
	void RefreshItemArea()
	{
		List<DataBattleArea> battleAreaList = areaList[(int)EBattleAreaType.ItemDungeon];
		
		List<XSUIEnumIDItem> list = GetAreaObject("ItemArea", goRegion);
		for(int i = 0; i < list.Count; ++i)
		{
			XSUIState state = GetControlComponent<XSUIState>("BtnState", list[i].gameObject);
			if(i < battleAreaList.Count)
			{
				uint id = battleAreaList[i].GetID();
				list[i].enumID = DataBattleArea.GetEnumIDByID(id);
				
				GameObject go = state.SetActive( !GameHelper.isOpenedBattleAreaByTrigger(id) ? "DeActive" : "Active" );
				UILabel name = GetControlComponent<UILabel>("labelName", go);
				if (name != null)
				{
					name.text = battleAreaList[i].GetNAME();
				}
			}
			else
			{
				state.SetActive("DeActive");
			}
		}
	}

	/// <summary>
	/// Fills raid buttons the same way from the MultiRaid bucket only; buttons without data are
	/// left untouched.
	/// </summary>
	void RefreshRaidArea()
	{
		List<DataBattleArea> battleAreaList = areaList[(int)EBattleAreaType.MultiRaid];
		
		List<XSUIEnumIDItem> list = GetAreaObject("RaidArea", goRegion);
		for(int i = 0; i < list.Count; ++i)
		{
			if(i < battleAreaList.Count)
			{
				uint id = battleAreaList[i].GetID();
				list[i].enumID = DataBattleArea.GetEnumIDByID(id);

				XSUIState state = GetControlComponent<XSUIState>("BtnState", list[i].gameObject);
				GameObject go = state.SetActive( !GameHelper.isOpenedBattleAreaByTrigger(id) ? "DeActive" : "Active" );
				UILabel name = GetControlComponent<UILabel>("labelName", go);
				if (name != null)
				{
					name.text = battleAreaList[i].GetNAME();
				}
			}
		}
	}
	
	/// <summary>
	/// Shows the quest for the last dungeon of the opened battle area: the first category 4
	/// completion whose condition equals that dungeon's ID in decimal, the progress read from the
	/// last dungeon's enum ID, and the rewards. Nothing changes when no last dungeon is found, and
	/// a closed area leaves the completion empty, so the panel shows a dash, the not-exist message
	/// and no rewards.
	/// </summary>
	private void RefreshQuest()
	{
		uint currentBattleAreaID = GameHelper.GetOpenedBattleAreaID();
		DataDungeon lastDungeon = GameHelper.GetLastDungeonByBattleAreaID(currentBattleAreaID);

		if (lastDungeon != null)
		{
			DataCompletion curCompletion = null;
			DataBattleArea currentBattleAreaData = lastDungeon.GetBATTLEAREA_ID();
			if (currentBattleAreaData != null && currentBattleAreaData.GetOPEN_FLAG())
			{
				Dictionary<uint, DataCompletion> completions = DataCompletion.GetDicDataCompletion();
				
				foreach( var data in completions)
				{
					if( data.Value.GetCATEGORY() != 4 ) continue;
					
					if(data.Value.GetCONDITION() == ("" + lastDungeon.GetID()))
					{
						curCompletion = data.Value;
						break;
					}
				}
			}

			GameObject go = GetControlGameObject("Info", goQuest);
			if (go != null)
			{
				UILabel name = GetControlComponent<UILabel>("labelTitle", go);
				if (name != null)
				{
					name.text = (curCompletion == null) ? "-" : curCompletion.GetNAME();
				}
				UILabel desc = GetControlComponent<UILabel>("labelDesc", go);
				if (desc != null)
				{
					desc.text = (curCompletion == null) ? Localization.instance.Get("MSG_NOTEXIST_BATTLEAREA_COMPLETION") : curCompletion.GetDESC();
				}
			}
			go = GetControlGameObject("Slider", goQuest);
			if (go != null)
			{
				string enumDungeon = DataDungeon.GetEnumIDByID((uint)Root.Instance.UserInfo.LastDungeonID);
				string[] splits = enumDungeon.Split('_');

				// The enum ID of the last dungeon is expected to carry its one-based step in part
				// five and the total in part six. The bar shows the number of completed steps, step
				// - 1.
				int max = int.Parse(splits[5]);
				int step = int.Parse(splits[4]);
				UILabel label = GetControlComponent<UILabel>("labelSliderValue", go);
				if (label != null)
				{
					label.text = (step-1) + " / " + max;
				}
				UISlider slider = GetControlComponent<UISlider>("Bar", go);
				if (max > 0 && slider != null)
				{
					slider.sliderValue = (float)(step-1) / (float)max;
				}
			}
			UIGrid reward = GetControlComponent<UIGrid>("listReward", goQuest);
			if (reward != null)
			{
				XSUIState state = GetControlComponent<XSUIState>("RewardState", goQuest);
				if (curCompletion != null && state != null)
				{
					GameHelper.RefreshRewardList(reward, state, (EGoodsType)curCompletion.GetREWARD_TYPE(), curCompletion.GetREWARD_VALUE(), this.gameObject);					
				}
				else
				{
					GameObjectHelper.DestroyAllChild(reward.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Scrolls the drag panel in direction 1 here and -1 in OnClickNext over half a second, setting
	/// isDragging so further clicks are ignored until OnFinishRecenter; previous is refused at
	/// district 0 and next at district 4.
	/// </summary>
	void OnClickPrevious(GameObject go)
	{
		if (isDragging)
		{
			return;
		}
		
		if (selectedDistrict > 0)
		{
			isDragging = true;
			StartCoroutine(UIManagerHelper.ScrollDragPanel(dragPanel.gameObject, 1.0f, 0.0f, 0.5f));
		}
	}
	
	void OnClickNext(GameObject go)
	{
		if (isDragging)
		{
			return;
		}
		
		if (selectedDistrict < 4)
		{
			isDragging = true;
			StartCoroutine(UIManagerHelper.ScrollDragPanel(dragPanel.gameObject, -1.0f, 0.0f, 0.5f));
		}
	}
	
	void OnClickBack(GameObject go)
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// The clicked object's grandparent holds the XSUIEnumIDItem that a refresh filled, and the
	/// area's type picks the window. Battle-wave and item areas open the dungeon selector only if
	/// SetDungeon accepts the area, item areas first need at least one dungeon, and both raid types
	/// pass the first dungeon in dictionary order to UIRaid through its static DungeonID before
	/// showing it.
	/// </summary>
	void OnClickBattleAreaListItem(GameObject go)
	{
		XSUIEnumIDItem item = go.transform.parent.parent.GetComponent<XSUIEnumIDItem>();
		DataBattleArea battleArea = DataBattleArea.GetByEnumID(item.enumID);
		if (battleArea == null)
		{
			Debug.LogError("Not Exist BattleArea " + item.enumID);
			return;
		}
		
		switch((EBattleAreaType)battleArea.GetTYPE())
		{
		case EBattleAreaType.BattleWave:
			{
				UISelectDungeonNew select = UIWindowManager.Instance.GetUIWindowComponent<UISelectDungeonNew>();
				if (item != null && select.SetDungeon(battleArea.GetID()))
				{
					select.gameObject.SetActive(true);
				}
			}
			break;
		case EBattleAreaType.ItemDungeon:
			{
				Dictionary<uint, DataDungeon> dungeonList = GameHelper.GetDungeonByBattleAreaID(battleArea.GetID());
				if (dungeonList.Count <= 0)
				{
					Debug.LogError("Not Exist ItemDungeon" + battleArea.GetID());
					return;
				}

				UISelectDungeonNew itemDungeon = UIWindowManager.Instance.GetUIWindowComponent<UISelectDungeonNew>();
				if (itemDungeon.SetDungeon(battleArea.GetID()))
				{
					itemDungeon.gameObject.SetActive(true);
				}
			}
			break;
		case EBattleAreaType.SingleRaid:
		case EBattleAreaType.MultiRaid:
			{
				Dictionary<uint, DataDungeon> dungeonList = GameHelper.GetDungeonByBattleAreaID(battleArea.GetID());
				if (dungeonList.Count <= 0)
				{
					Debug.LogError("Not Exist RaidDungeon" + battleArea.GetID());
					return;
				}
				
				UIRaid.DungeonID = (int)dungeonList.Values.ToList()[0].GetID();
				UIRaid raid = UIWindowManager.Instance.GetUIWindowComponent<UIRaid>();
				raid.gameObject.SetActive(true);
			}
			break;
		}
	}
	
	/// <summary>
	/// Each difficulty button acts only on a real change and rebuilds the same region at the new
	/// difficulty, keeping the current district because initLastBattleArea is false.
	/// </summary>
	void OnClickEasy(GameObject go)
	{
		if (selectedDifficulty != LevelOfDifficulty._EASY)
		{
			selectedDifficulty = LevelOfDifficulty._EASY;
			SetBattleArea(ID, false);
		}
	}
	
	void OnClickNormal(GameObject go)
	{
		if (selectedDifficulty != LevelOfDifficulty._NORMAL)
		{
			selectedDifficulty = LevelOfDifficulty._NORMAL;
			SetBattleArea(ID, false);
		}
	}
	
	void OnClickHard(GameObject go)
	{
		if (selectedDifficulty != LevelOfDifficulty._HARD)
		{
			selectedDifficulty = LevelOfDifficulty._HARD;
			SetBattleArea(ID, false);
		}
	}
#endregion
	
#region BossList
	private UIDungeonListItem dungeonListItem;
	/// <summary>
	/// The clicked object's UIDungeonListItem enum ID names the dungeon for the special dungeon
	/// window, which is shown only if SetDungeon accepts it.
	/// </summary>
	void OnEnterDungeon(GameObject go)
	{
		dungeonListItem = go.GetComponent<UIDungeonListItem>();
		SelectSpecialDungeon(dungeonListItem.enumID);
	}
	
	private void SelectSpecialDungeon(string enumID)
	{
		UISelectSpecialDungeon specialDungeon = UIWindowManager.Instance.GetUIWindowComponent<UISelectSpecialDungeon>();
		if (specialDungeon.SetDungeon(DataDungeon.GetByEnumID(enumID).GetID()))
		{
			specialDungeon.gameObject.SetActive(true);
		}
	}
#endregion

#region FacebookAlly
	/// <summary>
	/// The friend button's parent is the area's list item; the area name titles the FB list panel,
	/// the grid is emptied and one copy of the Character template is added per friend who cleared
	/// the area, with picture and name, before the grid is told to reposition.
	/// </summary>
	void OnClickFBList(GameObject go)
	{
		GameObject obj = GetControlGameObject("FBList", this.gameObject);
		if(null != obj)
		{
			XSUIEnumIDItem item = go.transform.parent.GetComponent<XSUIEnumIDItem>();
			DataBattleArea battleArea = DataBattleArea.GetByEnumID(item.enumID);
			uint clearDungeonID = battleArea.GetID();
			
			UILabel label = GetControlComponent<UILabel>("labelStage",obj);
			if(null != label)
			{
				label.text = battleArea.GetNAME();
			}
			
			obj.SetActive(true);
			
			UIGrid grid = GetControlComponent<UIGrid>("Grid", obj);
			if(null != grid)
			{
				// ClearGrid
				GameObjectHelper.DestroyAllChild(grid.gameObject);
				
				GameObject srcChar = GetControlGameObject("Character",obj);
				if(null != srcChar)
				{
					List<FB_FriendInfo> list;
					GFSDKManager.Instance.StageClearFBFriend(clearDungeonID, out list);
					
					for(int i=0;i<list.Count;++i)
					{
						GameObject charEntry = Instantiate(srcChar,Vector3.zero, Quaternion.identity) as GameObject;
						charEntry.SetActive(true);
						Transform tf = charEntry.transform;
						tf.parent = grid.transform;
						tf.localPosition = Vector3.zero;
						tf.localScale = Vector3.one;
						
						
						UIDownloadTexture tex = GetControlComponent<UIDownloadTexture>("FacebookImg",charEntry);
						
						if(null != tex)
						{
							Lobby lobby = Root.Instance.GetUIManager("[Scene] Lobby") as Lobby;
							if(null != lobby)
							{
								if( lobby.dicTex.ContainsKey(list[i].data.URL) )
								{
									UITexture uitex = tex.GetComponent<UITexture>();
									if(null != uitex)
									{
										uitex.mainTexture = lobby.dicTex[list[i].data.URL];
									}
								}
								else
								{
									tex.DownloadTexture(list[i].data.URL);
								}
							}
							else
							{
								tex.DownloadTexture(list[i].data.URL);
							}
						}
						
						UILabel name = GetControlComponent<UILabel>("labelName",charEntry);
						if(null != name)
						{
							name.text = list[i].data.Name;
						}
					}
				}
				
				grid.repositionNow = true;
			}
		}
	}
	
	/// <summary>
	/// Same pattern for allies: one entry per ally who cleared the area, with nickname, arena title
	/// text and sprite, and the first character of the ally's deck in a frame.
	/// </summary>
	void OnClickAllyList(GameObject go)
	{
		GameObject obj = GetControlGameObject("AllyList", this.gameObject);
		if(null != obj)
		{
			XSUIEnumIDItem item = go.transform.parent.GetComponent<XSUIEnumIDItem>();
			DataBattleArea battleArea = DataBattleArea.GetByEnumID(item.enumID);
			uint clearDungeonID = battleArea.GetID();
			
			UILabel label = GetControlComponent<UILabel>("labelStage",obj);
			if(null != label)
			{
				label.text = battleArea.GetNAME();
			}
			
			obj.SetActive(true);
			
			UIGrid grid = GetControlComponent<UIGrid>("Grid", obj);
			if(null != grid)
			{
				// ClearGrid
				GameObjectHelper.DestroyAllChild(grid.gameObject);
				
				GameObject srcChar = GetControlGameObject("Character",obj);
				if(null != srcChar)
				{
					List<AllyInfo> list;
					Root.Instance.UserInfo.StageClearAlly(clearDungeonID, out list);
					
					for(int i=0;i<list.Count;++i)
					{
						GameObject charEntry = Instantiate(srcChar,Vector3.zero, Quaternion.identity) as GameObject;
						charEntry.SetActive(true);
						Transform tf = charEntry.transform;
						tf.parent = grid.transform;
						tf.localPosition = Vector3.zero;
						tf.localScale = Vector3.one;
						
						UILabel name = GetControlComponent<UILabel>("labelName",charEntry);
						if(null != name)
						{
							name.text = list[i].Nickname;
						}
						
						UILabel rank = GetControlComponent<UILabel>("labelRank",charEntry);
						if(null != rank)
						{
							rank.text = Localization.instance.Get("ARENA_" + (EArenaTitle)list[i].arenaTitle);
						}
						
						UISprite rankImg = GetControlComponent<UISprite>("SpriteRank",charEntry);
						if(null != rankImg)
						{
							// D2 pads the title number, so title 3 gives the sprite Rank_03.
							rankImg.spriteName = "Rank_" + list[i].arenaTitle.ToString("D2");
						}
						
						UICharacterFrameLow frame = GetControlComponent<UICharacterFrameLow>("CharacterFrameLow",charEntry);
						if( null != frame)
						{
							CharInfo charinfo = list[i].GetDeck().GetCharInfo(0);
							if(null != charinfo)
							{
								frame.Setup(charinfo.ID,charinfo.Level,charinfo.LvEnchant,charinfo.ultimate);
							}
						}
					}
				}
				
				grid.repositionNow = true;
			}
		}
	}
#endregion

	/// <summary>
	/// Fills the same AllyList panel with the same ally data as OnClickAllyList.
	/// </summary>
	void OnClickFriendList(GameObject go)
	{
		GameObject obj = GetControlGameObject("AllyList", this.gameObject);
		if(null != obj)
		{
			XSUIEnumIDItem item = go.transform.parent.GetComponent<XSUIEnumIDItem>();
			DataBattleArea battleArea = DataBattleArea.GetByEnumID(item.enumID);
			uint clearDungeonID = battleArea.GetID();
			
			UILabel label = GetControlComponent<UILabel>("labelStage",obj);
			if(null != label)
			{
				label.text = battleArea.GetNAME();
			}
			
			obj.SetActive(true);
			
			UIGrid grid = GetControlComponent<UIGrid>("Grid", obj);
			if(null != grid)
			{
				// ClearGrid
				GameObjectHelper.DestroyAllChild(grid.gameObject);
				
				GameObject srcChar = GetControlGameObject("Character",obj);
				if(null != srcChar)
				{
					List<AllyInfo> list;
					Root.Instance.UserInfo.StageClearAlly(clearDungeonID, out list);
					
					for(int i=0;i<list.Count;++i)
					{
						GameObject charEntry = Instantiate(srcChar,Vector3.zero, Quaternion.identity) as GameObject;
						charEntry.SetActive(true);
						Transform tf = charEntry.transform;
						tf.parent = grid.transform;
						tf.localPosition = Vector3.zero;
						tf.localScale = Vector3.one;
						
						UILabel name = GetControlComponent<UILabel>("labelName",charEntry);
						if(null != name)
						{
							name.text = list[i].Nickname;
						}
						
						UILabel rank = GetControlComponent<UILabel>("labelRank",charEntry);
						if(null != rank)
						{
							rank.text = Localization.instance.Get("ARENA_" + (EArenaTitle)list[i].arenaTitle);
						}
						
						UISprite rankImg = GetControlComponent<UISprite>("SpriteRank",charEntry);
						if(null != rankImg)
						{
							rankImg.spriteName = "Rank_" + list[i].arenaTitle.ToString("D2");
						}
						
						UICharacterFrameLow frame = GetControlComponent<UICharacterFrameLow>("CharacterFrameLow",charEntry);
						if( null != frame)
						{
							CharInfo charinfo = list[i].GetDeck().GetCharInfo(0);
							if(null != charinfo)
							{
								frame.Setup(charinfo.ID,charinfo.Level,charinfo.LvEnchant,charinfo.ultimate);
							}
						}
					}
				}
				
				grid.repositionNow = true;
			}
		}
	}
}
