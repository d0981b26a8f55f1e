/*
 * Mission screen with five tabs, each backed by a draggable inventory panel and a list of
 * CompletionInfo entries. ReSetMissionList pulls the player's mission completions and keeps only
 * tutorial missions or only non-tutorial ones, depending on tutorial progress. It then sorts them
 * into per-tab lists. BuildMissionList hands the current tab's count to its panel, which calls
 * RefreshMissionList for each line to fill UIMissionItem rows. The static IsReSetMissionList flag
 * requests a fresh sort on the next OnEnable, and each enable also plays a random greeting line
 * and sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMission : FSM<ECompletionTermType>
{
	enum Tab
	{
		Achievement				= 0,

		CompletedAchievement	= 1,

		Daily					= 2,

		Weekly					= 3,

		Monthly					= 4,
	}

	public XSUIState uiState;
	public XSUIDraggablePanelInventory[] penalList;

	public int	isComplete;

	public UICheckbox[] tab;
	public GameObject[] goNotice;
	
	/// <summary>
	/// This starting value equals Start's choice once the tutorial is done, which is why Start
	/// passes force so the first build still happens.
	/// </summary>
	private Tab	currentTab = Tab.Daily;

	/// <summary>
	/// Static so any code can request a fresh sort; it is cleared at the end of ReSetMissionList.
	/// </summary>
	public static	bool	IsReSetMissionList = false;

	private List<CompletionInfo> listCompletionInfo = new List<CompletionInfo>();
	/// <summary>
	/// One list per Tab value, indexed by (int)Tab; every list is replaced on each
	/// ReSetMissionList.
	/// </summary>
	private List<CompletionInfo>[] listMissionInfo  = new List<CompletionInfo>[5];
	
	public override void Awake( )
	{
		base.Awake( );

		ReSetMissionList();
	}
	
	void Start( )
	{
		SetMssionState(Root.Instance.UserInfo.isCompleteTutorial ? Tab.Daily : Tab.Achievement, true);
	}

	void OnEnable( )
	{
		if( IsReSetMissionList == true  )
			ReSetMissionList();

		BuildMissionList( );

		UILabel label = GetLabel("Talk", gameObject);
		
		// Random.Range with int arguments excludes the upper bound, so number is 1, 2 or 3,
		// selecting HELLO01 to HELLO03 for both the text and the sound.
		int number = Random.Range(1, 4);

		label.text = Localization.instance.Get("UI_LABEL_MISSION_HELLO0" + number.ToString());

		StartCoroutine( GameHelper.PlayCharacterSound( gameObject, ECharacterSoundType.Custom, null, "UI/UI_LABEL_MISSION_HELLO0"+number+".wav", 0) );

	}

	public void ReSetMissionList()
	{
		listCompletionInfo = Root.Instance.UserInfo.GetCompletionByCategory((uint)ECompletionCategory.MISSION);
		
		for(int i = 0; i < listMissionInfo.Length; i++)
		{
			listMissionInfo[i] = new List<CompletionInfo>();
		}
		
		for(int i = 0; i < listCompletionInfo.Count; i++)
		{
			if (Root.Instance.UserInfo.isCompleteTutorial && CompletionInfo.IsTutorial(listCompletionInfo[i].id)) //튜토리얼을 완료했을시 tutorial 미션 제거
				continue;

			// Filters by category again, although the entries were fetched for MISSION.
			if ( listCompletionInfo[i].category != (uint)ECompletionCategory.MISSION ) //닐을 제거
				continue;
			
			if (!Root.Instance.UserInfo.isCompleteTutorial && !CompletionInfo.IsTutorial(listCompletionInfo[i].id)) //튜토리얼을 완료하지 못했을때 tutorial이 아닌 미션 제거
				continue;
			
			// Slots follow Tab indices. A DAILY entry goes to slot 0 (Achievement), or to slot 1
			// (CompletedAchievement) once its reward is COMPLETE_RECEIVED. WEEKLY goes to slot 2
			// (Tab.Daily) and MONTHLY to slot 3 (Tab.Weekly); other term types and slot 4 receive
			// nothing here.
			if(listCompletionInfo[i].termType == (uint)ECompletionTermType.DAILY) //데일리 미션 일때
			{
				int index = (listCompletionInfo[i].rewardState == (uint)ECompletionRewardState.COMPLETE_RECEIVED)? 1 : 0;
				listMissionInfo[index].Add(listCompletionInfo[i]);
			}
			else if(listCompletionInfo[i].termType == (uint)ECompletionTermType.WEEKLY)
			{
				listMissionInfo[(int)Tab.Daily].Add(listCompletionInfo[i]);
			}
			else if(listCompletionInfo[i].termType == (uint)ECompletionTermType.MONTHLY)
			{
				listMissionInfo[(int)Tab.Weekly].Add(listCompletionInfo[i]);
			}

			
		}

		IsReSetMissionList = false;
	}
	

	
	
	void SetMssionState(Tab tab, bool force = false)
	{
		// force rebuilds even when the tab is already current, which Start needs on first show.
		if(currentTab != tab || force == true)
		{
			currentTab = tab;
			this.tab[(int)currentTab].isChecked = true;
			
			// The UI state is chosen by the enum member's name, such as 'Daily', so the state
			// names must match the Tab names.
			uiState.SetActive(currentTab.ToString());
			
			BuildMissionList();
		}
	}
	
	/// <summary>
	/// Builds the mission list.
	/// </summary>
	public void BuildMissionList()
	{
		for(int i = 0; i < goNotice.Length; i++)
		{
			goNotice[i].SetActive(false);
		}
		
		// The tab index is passed as the panel's data so RefreshMissionList knows which list a
		// line belongs to.
		penalList[(int)currentTab].BuildInventory(listMissionInfo[(int)currentTab].Count, RefreshMissionList, this.gameObject, null, (int)currentTab);
	}
	
	public void RefreshMissionList( XSUIDraggablePanelInventory.Line line )
	{
		// Falls back to the current tab when the line carries no tab data.
		int idxTab = (line.data == null) ? (int)currentTab : (int)line.data;

		for(int i = 0; i < line.go.Length; ++i)
		{
			int index = line.idx * line.go.Length + i;
			
			if(index < listMissionInfo[idxTab].Count)
			{
				line.go[i].name = listMissionInfo[idxTab][index].id.ToString();

				line.go[i].SetActive(true);

				UIMissionItem item = line.go[i].GetComponent<UIMissionItem>();
				item.RefreshMissionItem( listMissionInfo[idxTab][index] );
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Raises the clickback event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClickBack( GameObject go )
	{
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Raises the click tab daily event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClickTabDaily( GameObject go )
	{
		SetMssionState(Tab.Daily);
	}
	
	/// <summary>
	/// Raises the click tab weekly event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClickTabWeekly( GameObject go )
	{
		SetMssionState(Tab.Weekly);
	}
	
	/// <summary>
	/// Raises the click tab achievement event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClickTabAchievement( GameObject go )
	{
		SetMssionState(Tab.Achievement);
	}
	/// <summary>
	/// Raises the click tab completed achievement event.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnClickTabCompletedAchievement( GameObject go )
	{
		SetMssionState(Tab.CompletedAchievement);
	}
	/// <summary>
	/// <OBJECT NAME> 대로 라벨 넣어준다.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	void OnPressShowSimpleInfo( GameObject go )
	{
		// The pressed object's name must be an EGoodsType member name, since Enum.Parse throws
		// otherwise.
		Root.Instance.CommonUIManager.OnShowOtherItemSimpleInfo((EGoodsType)System.Enum.Parse(typeof(EGoodsType), go.name));
	}
	
	
	void OnReleaseHideSimpleInfo( )
	{
		Root.Instance.CommonUIManager.OnHideOtherItemSimpleInfo( );
	}
}
