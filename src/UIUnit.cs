/*
 * Drives the character inventory screen as a state machine over the State values: the current
 * state decides how BuildInventoryList filters and orders the user's characters, and what an
 * inventory click does. BuildInventoryList stores the rows in listCharInfo and hands only their
 * count to panelInventory, which calls OnRefreshInventoryItem for each visible line; each slot
 * object is renamed to its character key so that clicks and highlighting can read the key back.
 * Selection is kept in SelectedCharacterInfo and shared with the sub-UIs through Messenger
 * broadcasts. Listeners are added in OnEnable and removed in OnDisable, and
 * OnSaveWindow/OnRestoreWindow carry the state and the selected key across window reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ChangeState, CurrentState, StartFSM, EndFSM and IsNotChangedState come from the FSM base; the
/// OnState_ coroutines below are named after the State values and each loops until
/// IsNotChangedState turns false.
/// </summary>
public class UIUnit : FSM<UIUnit.State>
{
	/// <summary>
	/// The three material-selection states COMBINE, SUPERENCHANT and ULTIMATE each make
	/// BuildInventoryList build its own filtered list; any other state shows the full sorted
	/// inventory. CLOSE deactivates the screen.
	/// </summary>
	public enum State
	{
		NORMAL,							//기본 상태
		FORMATION_SELECT_DECKSLOT,		//덱슬롯 선택
		SELL,							//판매
		ENCHANT_SELECT_MATERIAL,		//강화 선택
		ENCHANT_RESULT,					//강화 결과
		COMBINE_SELECT_MATERIAL,		//조합 선택
		COMBINE_RESULT,					//조합 결과
		UPGRADE_SELECT_MATERIAL,		//승급 선택
		UPGRADE_RESULT,					//승급 결과
		SUPERENCHANT_SELECT_MATERIAL,	//초강화 선택
		SUPERENCHANT_RESULT,			//초강화 결과
		ULTIMATE_SELECT_MATERIAL,		//비기 선택
		ULTIMATE_RESULT,				//비기 결과

		CLOSE
	}
	
	public XSUIDraggablePanelInventory panelInventory;		//인벤 패널
	public XSUIList listInventory;				//인벤 리스트

	private UIGrid					gridInventory;
	private SpringPanel				springPanelInvntory;
	
	public XSUIState				uiState;		//자식들의 기본 객체
	public UIFormation				uiFormation;	//편성 UI
	public UIUnitSell				uiSell;			//판매 UI
	public UIEnchant				uiEnchant;		//강화 UI
	public UISuperEnchant			uiSuperEnchant; //초강화 UI
	public UICombine				uiCombine;		//조합 UI
	public UIUpgrade				uiUpgrade;		//승급 UI
	public UIUltimate				uiUltimate;		//비기 UI
	public UIResultPopup			uiResultPopup;	//결과전용 팝업

	public UILabel					labelInvenInfo;
	/// <summary>
	/// Captured in Awake before any blinking starts, so StopLabelAlpha can put the label back to
	/// its authored color.
	/// </summary>
	private Color					originLabelColor = Color.white;

	/// <summary>
	/// characterIndex is the position of the selected character in listCharInfo and is the item
	/// ResetPosition scrolls toward; it is -1 when the character is not in the list.
	/// </summary>
	private CharInfo				character; 			//현재 선택된 캐릭터정보
	private int						characterIndex;	

	private State	state;
	
	/// <summary>
	/// Rows the panel displays; OnRefreshInventoryItem indexes into this list, so it must hold the
	/// current rows before panelInventory.BuildInventory is called.
	/// </summary>
	private List<CharInfo>			listCharInfo;		//보유하고 있는 캐릭터리스트
	
	/// <summary>
	/// True only while OnTopPosition rebuilds the list, which makes the combine branch take its
	/// target from uiCombine first.
	/// </summary>
	private bool					onTopPos;

	public CharInfo SelectedCharacterInfo
	{
		get { return character; }
		set {
			character = value;
			
			// The index is recomputed only in NORMAL, so a selection made in another state leaves
			// characterIndex at the last NORMAL position.
			if(CurrentState == State.NORMAL)
			{
				characterIndex = (listCharInfo == null) ? 0 : listCharInfo.IndexOf(character);
			}
		}
	}
	
	private void Awake()
	{
		// Runs the FSM base Awake before caching the label color and the grid.
		base.Awake();
		originLabelColor = labelInvenInfo.color;
		gridInventory = listInventory.GetComponent<UIGrid>();
	}
	
	/// <summary>
	/// Stores the key rather than the CharInfo, so restore looks the character up again from the
	/// current user data.
	/// </summary>
	private class saveData
	{
		public State	currentState;
		public uint		selectedCharacterKey;
	};
	
	private void OnSaveWindow(UIWindowManager.saveUIWindow w)
	{
		if ( w == null )
			return;
		
		saveData data = new saveData();
		
		if (data != null) {
			data.currentState = CurrentState;
			if (SelectedCharacterInfo != null) {
				// With no selection the key stays 0, which restores as whatever
				// GetCharInfoByKey(0) returns.
				data.selectedCharacterKey = SelectedCharacterInfo.Key;
			}
			w.data = data;
		}
	}
	
	private void OnRestoreWindow(UIWindowManager.saveUIWindow w)
	{
		if ( w == null )
			return;
		
		// This cast throws if w.data holds anything other than a saveData.
		saveData data = (saveData)w.data;
		if ((data != null) && (Root.Instance.UserInfo != null)) {
			// Selection is restored before the list is rebuilt because the material branches of
			// BuildInventoryList filter against SelectedCharacterInfo and the NORMAL path updates
			// characterIndex from it.
			SelectedCharacterInfo = Root.Instance.UserInfo.GetCharInfoByKey(data.selectedCharacterKey);
			BuildInventoryList(SettingPrefs.Instance.CharacterListAlign);
			OnChangeState(data.currentState);
			Messenger<CharInfo>.Broadcast("OnSelectedInventoryCharacter", SelectedCharacterInfo);                
		}
	}

	private void OnTopPosition()
	{
		onTopPos = true;
		// The formation UI is brought up first because the NORMAL branch asks it which characters
		// are in the current deck.
		uiFormation.OnTopPosition();
		BuildInventoryList(SettingPrefs.Instance.CharacterListAlign);
		onTopPos = false;
	}	
	
	private void OnEnable()
	{
		// The state is set before StartFSM so the machine starts in NORMAL every time the screen
		// is enabled.
		ChangeState(State.NORMAL);	

		StartFSM();

		// 캐릭터 인벤토리 갱신 요청 콜백 처리
		Messenger<ECharacterListAlign>.AddListener("OnRefreshInventoryList", BuildInventoryList);
		Messenger<uint>.AddListener("OnSelectCharacterInDeck", OnSelectCharacterInDeck);

		Messenger<State>.AddListener("OnChangeState", OnChangeState);
		Messenger<CharInfo>.AddListener("SetSelectedCharacterInfo",SetSelectedCharacterInfo);
		Messenger<string>.Broadcast("PlaySound","Unit",MessengerMode.DONT_REQUIRE_LISTENER);

		SettingActiveUI();
	}
	
	private void OnDisable()
	{
		// Each listener removed here matches one added in OnEnable; a missing pair would leave a
		// handler pointing at a disabled screen.
		Messenger<ECharacterListAlign>.RemoveListener("OnRefreshInventoryList", BuildInventoryList);
		Messenger<uint>.RemoveListener("OnSelectCharacterInDeck", OnSelectCharacterInDeck);

		Messenger<State>.RemoveListener("OnChangeState", OnChangeState);
		Messenger<CharInfo>.RemoveListener("SetSelectedCharacterInfo", SetSelectedCharacterInfo);
		Messenger<string>.Broadcast("StopSound","Unit",MessengerMode.DONT_REQUIRE_LISTENER);
		
		// Clearing the selection also clears every slot highlight, so the screen reopens with
		// nothing selected.
		ResetSelectedCharacter();
		
		// 신규 Flag 끄기
		if(Root.Instance.UserInfo != null) Root.Instance.UserInfo.ClearCharNewFlag();
	}

	private void SetSelectedCharacterInfo(CharInfo info)
	{
		SelectedCharacterInfo = info;
	}

	/// <summary>
	/// Visitors see only the character count. For the user's own inventory the label shows rows
	/// against capacity and blinks red when over it, for example 52 rows with a capacity of 50. In
	/// the material states the row count is the filtered list, not the whole inventory. The
	/// non-visitor branch needs listCharInfo to be built.
	/// </summary>
	public void RefreshLabels()
	{
		if(Root.IsVisitUser)
		{
			labelInvenInfo.text = string.Format(Localization.Localize("UI_LABEL_VISIT_CHARACTER_INVENTORY_VALUE"),Root.Instance.UserInfo.GetCharInfoCount());
			UIManager.StopLabelAlpha(labelInvenInfo.gameObject,originLabelColor);
		}
		else
		{	
			labelInvenInfo.text = string.Format(Localization.Localize("UI_LABEL_CHARACTER_INVENTORY_VALUE"),listCharInfo.Count,Root.Instance.UserInfo.MaxCharacterInventoryCount);
			if(listCharInfo.Count > Root.Instance.UserInfo.MaxCharacterInventoryCount)
			{
				UIManager.BeginLabelAlpha(labelInvenInfo.gameObject,Color.red);
			}
			else
			{
				UIManager.StopLabelAlpha(labelInvenInfo.gameObject,originLabelColor);
			}
		}
	}

	private void SettingActiveUI()
	{
		// The buy-capacity button is hidden for visitors because the capacity belongs to the user
		// being visited.
		if(Root.IsVisitUser)
		{
			GetControlGameObject("btnAddInvenCount",null).SetActive(false);
		}
		else
		{
			GetControlGameObject("btnAddInvenCount",null).SetActive(true);
		}
	}

	//인벤토리 리스트
	private void BuildInventoryList(ECharacterListAlign align)
	{
		// Stays null for the full inventory; the material branches set it to a callback that
		// resets the panel to its first position, handed to BuildInventory.
		XSUIDraggablePanelInventory.restrictFunction restrictedFunc = null;
		if(Root.Instance.UserInfo == null) return;
		if(CurrentState == State.COMBINE_SELECT_MATERIAL)
		{
			// Every branch wraps its work in try/catch and throws a new exception whose message
			// names the branch. Here a null SelectedCharacterInfo, for example, ends up as that
			// exception.
			try
			{
				//조합일 경우 같은 키값이 아닌 캐릭터만 추가해준다
				if(onTopPos) SelectedCharacterInfo = uiCombine.targetCharacterInfo;
				// Combine candidates are every other character at max enchant with the same grade
				// as the target, neither liked nor placed in any deck.
				listCharInfo = new List<CharInfo>();
				List<CharInfo> charInfo = Root.Instance.UserInfo.characterListRef;
				
				{
					foreach(CharInfo item in charInfo)
					{
						//키값이 동일하면 제외(자기자신이므로)
						if(item.Key == SelectedCharacterInfo.Key) continue;
					
						//최대레벨 이상이어야 하며
						if(!item.IsMaxEnchant) continue;
						
						//같은 등급의 캐릭터만 추가한다.
						if(item.GetGrade() != SelectedCharacterInfo.GetGrade()) continue;
						
						if(GameDataManager.Instance.IsLike(item.Key)) continue;
						
						if(Root.Instance.UserInfo.GetDeckIncludeCharacter(item)!= null) continue;
						
						listCharInfo.Add(item);
					}
				}
				// The chosen material may no longer be in the new list, so the combine UI drops
				// it.
				uiCombine.materialCharacterInfo = null;	//재료 캐릭터 리셋(리스트 변경)
				restrictedFunc = () => {
					panelInventory.ResetPosition_V2(0);
				};
			}
			catch
			{
				throw new Exception("UIUnit::BuildInventoryList(Combine)");
			}
		}
		else if(CurrentState == State.SUPERENCHANT_SELECT_MATERIAL)
		{
			try
			{
				listCharInfo = new List<CharInfo>();
				List<CharInfo> charInfo = Root.Instance.UserInfo.characterListRef;
				// Super-enchant candidates need a grade from A up to the target's grade, the same
				// root character ID as the target, and must be neither liked nor in a deck. For
				// example, with a target above A, a grade-A copy of the same root qualifies but a
				// higher-graded one does not.
				foreach(CharInfo item in charInfo)
				{
					//키값이 동일하면 제외(자기자신이므로)
					if(item.Key == SelectedCharacterInfo.Key) continue;
					
					//선택한 캐릭터보다 높거나 동일한등급(하이퍼레어 이상), 동일시나리오라면 추가
					if(item.GetGrade() < EGrade.A || item.GetGrade() > SelectedCharacterInfo.GetGrade()) continue;
					if(item.CharacterData.GetROOT_CHARACTER().GetID() != SelectedCharacterInfo.CharacterData.GetROOT_CHARACTER().GetID()) continue;

					if(GameDataManager.Instance.IsLike(item.Key)) continue;

					if(Root.Instance.UserInfo.GetDeckIncludeCharacter(item) != null) continue;

					listCharInfo.Add(item);
				}

				uiSuperEnchant.materialCharacterInfo = null;	//재료 캐릭터 리셋(리스트 변경)
				restrictedFunc = () => {
					panelInventory.ResetPosition_V2(0);
				};
			}
			catch
			{
				throw new Exception("UIUnit::BuildInventoryList(SuperEnchant)");
			}

		}
		else if(CurrentState == State.ULTIMATE_SELECT_MATERIAL)
		{
			try
			{
				listCharInfo = new List<CharInfo>();
				List<CharInfo> charInfo = Root.Instance.UserInfo.characterListRef;
				
				DataActor target = SelectedCharacterInfo.CharacterData;
				
				foreach(CharInfo item in charInfo)
				{
					//키값이 동일하면 제외(자기자신이므로)
					if(item.Key == SelectedCharacterInfo.Key) continue;

					if(GameDataManager.Instance.IsLike(item.Key)) continue;

					if(Root.Instance.UserInfo.GetDeckIncludeCharacter(item) != null) continue;

					DataActor actor = item.CharacterData;

					// Only characters sharing the target's scenario are considered at all.
					if(actor.GetSCENARIO() == target.GetSCENARIO())
					{
						// The material must share the target's scenario. Pets always qualify,
						// while other characters need a grade above A (hyper rare) plus both max level and
						// max enchant.
						if((actor.GetGRADE() > (uint)EGrade.A && item.IsMaxLevel && item.IsMaxEnchant) || actor.GetROLE() == ROLE.PET)
						{
							listCharInfo.Add(item);
						}
					}
				}
				
				// Orders candidates by ultimate level ascending, then by enchant level ascending.
				// For example, (ultimate 1, enchant 5) comes before (ultimate 1, enchant 7), and
				// both come before (ultimate 2, enchant 0).
				listCharInfo.Sort((CharInfo x, CharInfo y) => {
					return x.ultimate != y.ultimate ? x.ultimate - y.ultimate : x.LvEnchant - y.LvEnchant;
				});
				uiUltimate.material = null;
				restrictedFunc = ()=>{
					panelInventory.ResetPosition_V2(0);
				};
			}
			catch
			{
				throw new Exception("UIUnit::BuildInventoryList(Ultimate)");
			}

		}
		else 
		{
			// The full inventory is sorted by the chosen align, the characters in the current deck
			// are taken out and put back in front in deck order, so deck members always head the
			// list.
			try
			{
				//캐릭터 리스트 업
				listCharInfo = Root.Instance.UserInfo.characterListRef;
				//조건에 따른 정렬
				GameHelper.Sort(ref listCharInfo,align);
				//덱에 포함된 캐릭터 체크
				List<CharInfo> containedCharInfo = listCharInfo.FindAll(c=>{return uiFormation.IsExistCharacterInCurrentDeck(c);});
				// Deck members are removed here and put back by InsertRange below, so none appears
				// twice.
				listCharInfo.RemoveAll(c=>{return uiFormation.IsExistCharacterInCurrentDeck(c);});
				// Until the tutorial is complete, characters for which UITutorial.isShe is true
				// are sorted ahead of the rest.
				if(!Root.Instance.UserInfo.isCompleteTutorial)
					listCharInfo.Sort((CharInfo l, CharInfo r)=>{
						if(l.CharacterData.GetID() != r.CharacterData.GetID())
						{
							// Returns -1 when l matches, 1 when only r matches, and 0 otherwise,
							// so matching characters move ahead of all others.
							return !UITutorial.isShe(l.CharacterData.GetID())? (!UITutorial.isShe(r.CharacterData.GetID())? 0 : 1) : -1;
						}
						return 0;
					});
				// Sorted by position in the current deck: members at deck index 2 and 0 are
				// inserted as 0 then 2.
				containedCharInfo.Sort((CharInfo x, CharInfo y) =>
				{
					return uiFormation.indexInCurrentDeck(x) - uiFormation.indexInCurrentDeck(y);
				});
				listCharInfo.InsertRange(0,containedCharInfo);
			}
			catch
			{
				throw new Exception("UIUnit::BuildInventoryList(else)");
			}
		}

		// The label is refreshed from the new list, then the panel is told the row count and calls
		// OnRefreshInventoryItem to fill each line.
		RefreshLabels();

		panelInventory.BuildInventory(listCharInfo.Count, OnRefreshInventoryItem, gameObject, restrictedFunc, null);
	}

	private void OnSelectCharacterInDeck(uint characterKey)
	{
		// A key of 0 means no character and is ignored.
		if(characterKey == 0) return;
		SelectedCharacterInfo = Root.Instance.UserInfo.GetCharInfoByKey(characterKey);
		TurnOnSelectionOfTarget(SelectedCharacterInfo);
		// Scrolls toward characterIndex, which the setter above refreshes only in NORMAL.
		ResetPosition();
	}

	public void ResetPosition()
	{
		if(listCharInfo != null)
		{
			// Keeps the scroll from passing the end of the list: with 10 rows and characterIndex
			// 8, maxLine is 4 and the value is clamped to 6; with 2 rows the upper bound is 0.
			int maxLine = Mathf.Min(4, listCharInfo.Count);
			panelInventory.ResetPosition_V2(Mathf.Clamp(characterIndex, 0, listCharInfo.Count - maxLine));
		}
	}
	
	private void OnChangeState(State changeState)
	{
		ChangeState(changeState);
	}

	private void ResetSelectedCharacter()
	{
		SelectedCharacterInfo = null;
		TurnOnSelectionOfTarget(null);
	}

	private void InitializeAtLoad(UICharacterFrameMid frame, GameObject go)
	{
		
	}

	// 인벤토리 리스트
	private void OnRefreshInventoryItem(XSUIDraggablePanelInventory.Line line)
	{
		for(int i = 0; i < line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;
			if(index < listCharInfo.Count)
			{
				line.go[i].SetActive(true);
				CharInfo charInfo = listCharInfo[index];
				// The key is written into the object name so OnClickInventoryListItem and the
				// selection methods can parse it back.
				line.go[i].name = charInfo.Key.ToString();
				
				// 캐릭터 프레임 정보 업데이트
				UICharacterFrameMid charFrame = GetControlComponent<UICharacterFrameMid>("CharacterFrameMid", line.go[i]);
				if(charFrame != null)
				{
					charFrame.callback = InitializeAtLoad;
					charFrame.SetPlayerCharacterKey((int)charInfo.ID, (int)charInfo.Key, charInfo.Level, charInfo.LvEnchant, charInfo.ultimate);
				}
				
				// 선택됐는지 여부 체크
				GameObject goSelection = GetControlGameObject("Selection", line.go[i]);
				// Sell and enchant-material modes allow several marked slots, held in each
				// sub-UI's keyGroup; every other state marks only the selected character, and not
				// while the result popup is showing.
				if(CurrentState == State.SELL)
				{
					goSelection.SetActive(uiSell.keyGroup.Contains(charInfo.Key));
				}
				else if(CurrentState == State.ENCHANT_SELECT_MATERIAL)
				{
					goSelection.SetActive(uiEnchant.keyGroup.Contains(charInfo.Key));
				}
				else
				{
					goSelection.SetActive((SelectedCharacterInfo != null 
					                       && SelectedCharacterInfo.Key == charInfo.Key
					                       && !uiResultPopup.gameObject.activeInHierarchy));
				}
	
				// 신규 표시
				GameObject goNew = GetControlGameObject("imgNew", line.go[i]);
				if(goNew != null)
				{
					goNew.SetActive(charInfo.isNew);
				}

				// 덱에 포함 or 다른덱에 포함 여부
				XSUIState uiState = GetControlGameObject("Info",line.go[i]).GetComponentInChildren<XSUIState>();
				if(uiState != null)
				{
					if(Root.Instance.UserInfo.IsSettingDeck(charInfo))
					{
						uiState.SetActive(!uiFormation.IsExistCharacterInCurrentDeck(charInfo)? "AnotherParty" : "SelectedParty");
					}
					else
					{
						uiState.SetActive("Normal");
					}
				}

				UIManager manager = Root.Instance.GetUIManager("GuideState");
				if(manager != null)
				{
					GuideState script = manager.GetComponent<GuideState>();
					UIGuide uiGuide = Root.Instance.CommonUIManager.GetGuide();
					string txt = string.Empty;

					// The guide effect follows the character whose key matches guide keyword 1,
					// and only in NORMAL.
					if(uiGuide.currentGuideList[0] != UIGuide.eGuide.Max && uiGuide.checkKeyWord.TryGetValue(1,out txt))
					{
						if(CurrentState == State.NORMAL)
						{
							if(txt == charInfo.Key.ToString())
							{
								// The effect is re-parented onto this slot at z -30, and a UIPanel
								// is added if it has none.
								script.effect.transform.parent = line.go[i].transform;
								script.effect.transform.localPosition = new Vector3(0,0,-30);
								script.effect.SetActive(true);
								UIPanel panel = script.effect.GetComponent<UIPanel>();
								if(panel == null)
								{
									script.effect.AddComponent<UIPanel>();
								}
							}
							else if(script.effect.transform.parent == line.go[i].transform)
							{
								script.effect.SetActive(false);
							}
						}
						else
						{
							script.effect.SetActive(false);
						}
					}
				}
			}
			else
			{
				// Hidden slots get their frame scale reset before being deactivated.
				UICharacterFrameMid charFrame = line.go[i].GetComponentInChildren<UICharacterFrameMid>();
				if(charFrame != null)charFrame.ResetScale();
				line.go[i].SetActive(false);
			}
		}
	}
		
	//-------------------------------------------------------
	// State functions
	//-------------------------------------------------------
	private IEnumerator OnState_NORMAL()
	{
		uiState.SetActive("Formation");
		if(SelectedCharacterInfo != null)
		{
			// Returning to NORMAL re-broadcasts the current selection so listeners show it again.
			Messenger<CharInfo>.Broadcast("OnSelectedInventoryCharacter", SelectedCharacterInfo, MessengerMode.DONT_REQUIRE_LISTENER);
		}
		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_SELL()
	{
		// Sell marks characters through its own key group, so the single selection is cleared
		// first.
		ResetSelectedCharacter();
		
		uiState.SetActive("Sell");
		
		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_FORMATION_SELECT_DECKSLOT()
	{
		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_ENCHANT_SELECT_MATERIAL()
	{
		uiState.SetActive("Enchant");
		
		while(IsNotChangedState) {
			yield return null;
		}
	}

	private IEnumerator OnState_ENCHANT_RESULT()
	{
		// Each RESULT state clears every slot highlight while its result is shown.
		TurnOnSelectionOfTarget(null);

		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_COMBINE_SELECT_MATERIAL()
	{
		uiState.SetActive("Combine");
		
		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_COMBINE_RESULT()
	{
		TurnOnSelectionOfTarget(null);
		
		while(IsNotChangedState) {
			yield return null;
		}
	}

	private IEnumerator OnState_UPGRADE_SELECT_MATERIAL()
	{
		uiState.SetActive("Upgrade");
		
		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_UPGRADE_RESULT()
	{
		TurnOnSelectionOfTarget(null);
		
		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_SUPERENCHANT_SELECT_MATERIAL()
	{
		uiState.SetActive("SuperEnchant");
		
		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_SUPERENCHANT_RESULT()
	{
		TurnOnSelectionOfTarget(null);

		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_ULTIMATE_SELECT_MATERIAL()
	{
		uiState.SetActive("Ultimate");

		while(IsNotChangedState) {
			yield return null;
		}
	}
	
	private IEnumerator OnState_ULTIMATE_RESULT()
	{
		TurnOnSelectionOfTarget(null);
		
		while(IsNotChangedState) {
			yield return null;
		}
	}

	private IEnumerator OnState_CLOSE()
	{
		// Deactivating the object runs OnDisable, which removes the listeners and clears the
		// selection before EndFSM.
		gameObject.SetActive(false);
		yield return null;

		EndFSM();
	}

	private IEnumerator OnState_SKILL()
{
		uiState.SetActive("Skill");
		
		while(IsNotChangedState) {
			yield return null;
		}
	}

	//-------------------------------------------------------
	// Delegate functions
	//-------------------------------------------------------
	private void OnClickBack(GameObject go)
	{
		// From NORMAL or deck-slot selection, back closes the screen; from any other state it
		// returns to NORMAL, clearing the selection first in sell and enchant-material modes.
		if(CurrentState == State.NORMAL || CurrentState == State.FORMATION_SELECT_DECKSLOT)
		{
			ChangeState(State.CLOSE);
		}
		else
		{
			if(CurrentState == State.SELL || CurrentState == State.ENCHANT_SELECT_MATERIAL)
			{
				ResetSelectedCharacter();
			}
			ChangeState(State.NORMAL);
		}
	}
	
	private void OnClickInventoryListItem(GameObject go)
	{
		uint key = 0;
		// The slot name is the character key set in OnRefreshInventoryItem; uint.Parse throws on
		// any other name.
		key = uint.Parse(go.name);
		CharInfo item = Root.Instance.UserInfo.GetCharInfoByKey(key);

		// 판매하기 상태라면 판매 가능한지 체크
		if(CurrentState == State.SELL && !uiSell.CanBeSold(item))
		{
			return;
		}
		// 강화 재료선택 상태라면 재료로 선택가능한지 체크
		if(CurrentState == State.ENCHANT_SELECT_MATERIAL && !uiEnchant.CanBeMaterial(item))
		{
			return;
		}
		// 초강화 재료선택 상태라면 재료로 선택가능한지 체크
		if(CurrentState == State.SUPERENCHANT_SELECT_MATERIAL && !uiSuperEnchant.CanBeMaterial(item))
		{
			return;
		}
		// 조합 재료선택 상태라면 재료로 선택가능한지 체크
		if(CurrentState == State.COMBINE_SELECT_MATERIAL && !uiCombine.CanBeMaterialSecond(item))
		{
			return;
		}

		// 승급 재료선택 상태라면 정보만 나오고 선택되지 않는다
		if(CurrentState == State.UPGRADE_SELECT_MATERIAL)
		{
			return;
		}
		// In ultimate mode the clicked material is only highlighted and broadcast, leaving
		// SelectedCharacterInfo on the target that the candidate list was filtered against.
		if(CurrentState == State.ULTIMATE_SELECT_MATERIAL)
		{
			TurnOnSelectionOfTarget(item);
			Messenger<CharInfo>.Broadcast("OnSelectedInventoryCharacter", item);
			return;
		}

		if(CurrentState == State.SELL || CurrentState == State.ENCHANT_SELECT_MATERIAL)
		{
			// A second click toggles the mark off, and the selection then becomes null.
			SelectedCharacterInfo = CheckOnSelectionOfTarget(item) ? item : null;
		}
		else
		{
			SelectedCharacterInfo = item;

			TurnOnSelectionOfTarget(item);
			uiFormation.RefreshNavigation();
		}

		// Every path that reaches here broadcasts the clicked character, even when it was just
		// deselected.
		Messenger<CharInfo>.Broadcast("OnSelectedInventoryCharacter", item);
	}
	
	/// <summary>
	/// Marks at most the slots whose name equals the target's key and clears the others; a null
	/// target clears them all, and slots whose name is not a number are skipped.
	/// </summary>
	public void TurnOnSelectionOfTarget(CharInfo target)
	{
		if(panelInventory==null)return;
		List<XSUIDraggablePanelInventory.Line> lines = panelInventory.lineList;
		if(lines==null)return;
		for(int i = 0; i < lines.Count; i++)
		{
			XSUIDraggablePanelInventory.Line line = lines[i];
			if(line != null && line.go!=null)
			{
				for(int j = 0; j < line.go.Length; j++)
				{
					uint key = 0;
					if(uint.TryParse(line.go[j].name, out key))
					{
						GameObject goSelection = GetControlGameObject("Selection", line.go[j]);
						if(goSelection != null)
						{
							goSelection.SetActive(target == null ? false : (target.Key == key));
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Flips the mark on the first slot showing the target and returns the new state; if no visible
	/// slot holds it, nothing changes and false is returned.
	/// </summary>
	public bool CheckOnSelectionOfTarget(CharInfo target)
	{
		List<XSUIDraggablePanelInventory.Line> lines = panelInventory.lineList;
		for(int i = 0; i < lines.Count; i++)
		{
			XSUIDraggablePanelInventory.Line line = lines[i];
			for(int j = 0; j < line.go.Length; j++)
			{
				uint key = 0;

				// 리스트에 key값이 입력한 아이템의 키값과 일치한다면
				if(uint.TryParse(line.go[j].name, out key) && target != null && target.Key == key)
				{
					GameObject goSelection = GetControlGameObject("Selection", line.go[j]);

					// 다시 한 번 눌러서 지우는 형식이라면 반대로 활성화를 줌
					goSelection.SetActive(!goSelection.activeSelf);
					// 활성화된 상태라면 trun을 반환
					return goSelection.activeSelf;
				}
			}
		}

		return false;
	}
	
	private void OnClickAddInvenCount(GameObject go)
	{
		Debug.Log("UIFormation::OnClickAddInvenCount()");
		
		#region 메세지박스 확인창
		// The price, the capacity cap and the added amount all come from server properties.
		int consumeKashCount = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "buyCharacterInventoryCount");
		
		// With too little cash a recharge prompt is shown instead of the purchase question.
		if (consumeKashCount > Root.Instance.UserInfo.Cash)
		{
			// 현금 부족
			MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", "ERROR_GAME_NOTENOUGH_CASH", "CONFIRM", "UI_LABEL_SHOP", new MessageBox.buttonDelegate(GameHelper.OnMessageBoxCallback_Recharge), "2");
			return;
		}
		
		int maxCharacterInventoryCount = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("maxes", "characterInventoryCount");
		
		// Once the user's capacity has reached the server cap, no purchase is offered.
		if (maxCharacterInventoryCount <= Root.Instance.UserInfo.MaxCharacterInventoryCount)
		{
			// 이미 최대치
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM",  "ERROR_GAME_MAXCHARACTERSLOT_ALREADY_FULL", "CONFIRM", null);
			return;
		}
		
		string message = string.Format(Localization.instance.Get("MSG_QUESTION_BUY_CHARACTERSLOT"),
		                                consumeKashCount.ToString(),
		                                NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "addCharacterInventoryCount"));
		
		MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", message, "NO", "YES", OnMessageBoxCallback_BuyCharacterInventory);
		#endregion
	}
	
	private void OnClickResultConfirm(GameObject go)
	{
		Debug.LogError("OnClickResultConfirm "+CurrentState.ToString());

		// 인벤토리 새로 빌드(판매했을 수 있으니 새로 빌드)
		BuildInventoryList(SettingPrefs.Instance.CharacterListAlign);
		TurnOnSelectionOfTarget(SelectedCharacterInfo);

		if(CurrentState == State.ENCHANT_RESULT && !SelectedCharacterInfo.IsMaxEnchant)
		{
			ChangeState(State.ENCHANT_SELECT_MATERIAL);
		}
		else
		{
			ChangeState(State.NORMAL);
			ResetPosition();
		}
	}
	
	private void OnMessageBoxCallback_BuyCharacterInventory(int buttonIndex, string data)
	{
		// Only button index 1 sends the purchase request to the server.
		if (buttonIndex == 1)
		{
			NetworkManager.Instance.Call(OnNetworkCallback_BuyUserCharacterInventory, "ShopService.buyUserCharacterInventory");
		}
	}
	
	private void OnNetworkCallback_BuyUserCharacterInventory(Hashtable result)
	{
		// The old capacity is saved before the update so the message can show both the old and the
		// new value.
		int oldCount = Root.Instance.UserInfo.MaxCharacterInventoryCount;
		
		// The value is unboxed as a long before being narrowed to int; unboxing directly to int
		// would throw because the stored object is a long.
		Root.Instance.UserInfo.BuyCharacterInventory((int)((long)result["characterInventoryCount"]));
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
		
		MessageBoxHelper.ShowMessageBox_OneButton(
			Localization.instance.Get("CONFIRM"),
			string.Format(Localization.instance.Get("MSG_BUY_CHARACTERSLOT"),
			              NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "addCharacterInventoryCount").ToString(),
			              oldCount,
			              Root.Instance.UserInfo.MaxCharacterInventoryCount), 
			Localization.instance.Get("CONFIRM"), null);
		RefreshLabels();
	}
	
	/// <summary>
	/// Returns null when asset bundles are off or the Upgrade view is active. Otherwise it collects
	/// the bundles used by the visible character frames, by the upgrade target and result frames,
	/// and by the textures of every child panel's draw calls.
	/// </summary>
	public override HashSet<string> usingAssetBundles
	{
		get
		{
			if (!Root.Instance.buildSettings.useAssetBundle)
				return null;
			
			if (uiState.GetActive() != null && uiState.GetActive().name == "Upgrade")
				return null;
			
			HashSet<string> set = new HashSet<string>();
			
			var lines = panelInventory.lineList;
			foreach (var line in lines)
			{
				for(int i = 0; i < line.go.Length; ++i)
				{
					UICharacterFrameMid frame = line.go[i].GetComponentInChildren<UICharacterFrameMid>();
					if (frame != null && frame.request != null)
					{
						set.Add(frame.request.bundleName);
						foreach (var bundle in frame.request.injectBundles)
						{
							set.Add(bundle);
						}

						// An atlas name is built from the second '_' part of the asset name:
						// "a_b_c" yields "XSTexture_b"; a name without '_' adds no atlas.
						string[] assets = frame.request.assetName.Split(new char[] { '_' });
						if (assets.Length > 1)
						{
							string atlasAssetName = "XSTexture_" + assets[1];
							set.Add(atlasAssetName);
						}
					}
				}
			}
			
			UICharacterFrameMid[] frames = new UICharacterFrameMid[]
			{
				uiUpgrade.uiTargetCharacterFrame,
				uiUpgrade.uiResultCharacterFrame,
			};
			
			for (int i = 0; i < frames.Length; ++i)
			{
				if (frames[i].request != null)
				{
					set.Add(frames[i].request.bundleName);
					foreach (var bundle in frames[i].request.injectBundles)
					{
						set.Add(bundle);
					}

					string[] assets = frames[i].request.assetName.Split(new char[] { '_' });
					if (assets.Length > 1)
					{
						string atlasAssetName = "XSTexture_" + assets[1];
						set.Add(atlasAssetName);
					}
				}
			}
			
			var panels = base.gameObject.GetComponentsInChildren<UIPanel>();
			foreach (var panel in panels)
			{
				// Material names for a single panel are gathered, then looked up to find the
				// bundles holding those textures.
				var assets = new HashSet<string>();
				
				BetterList<UIDrawCall> drawCalls = panel.drawCalls;
				for (int i = 0, imax = drawCalls.size; i < imax; ++i)
				{
					UIDrawCall drawCall = drawCalls.buffer[i];
					if (drawCall.material != null)
						assets.Add(drawCall.material.name);
				}
				
				var bundles = XSAssetBundleManager.Instance.GetBundlesIncludingAssets(XSAssetBundle.Type.Texture, assets);
				foreach (var bundle in bundles)
				{
					set.Add(bundle);
				}
			}
			
			return set;
		}
	}
}
