/*
 * Screen for replaying story scripts, with a region list and, for the selected region, a list of
 * scenario dungeons with replay buttons. OnEnable builds the region list, then preselects region
 * 650000 and dungeon 888888. These selections drive SetNationInfo, which builds the dungeon list,
 * and SetScenarioInfo, which sets the title, description and buttons. Region and dungeon clicks
 * update selectRagionID and selectDungeonID and rerun those two steps. The replay buttons either
 * put script keys into ScenarioRoot.scenarioEnumID and load the scenario scene, or instantiate the
 * prologue prefab. Dungeon 888888 takes the prologue branch everywhere it is checked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScenario : UIManager
{
	private enum ButtonState
	{
		NormalTalk,
		AddTalk,
		Prologue,
	}

	public XSUIDraggablePanelInventory	regionInven;
	public XSUIDraggablePanelInventory	scenarioInven;

	public XSUIState  					nationState;
	public XSUIState  					scenarioState;

	public UILabel                      labelTitle;
	public UILabel                      labelSubTitle;
	public UILabel		                labelDesc;
	
	public GameObject					prologuePrefab;

	/// <summary>
	/// Zero means nothing is selected and switches that panel to "SelectOff".
	/// </summary>
	private uint						selectRagionID;
	private uint						selectDungeonID;

	private List<DataDungeon>	bossDungeonList				= new List<DataDungeon>();
	private List<DataRegion>		regionList 					= new List<DataRegion>();
	private List<string>		listScript					= new List<string>();
		
	private void Awake()
	{
		base.Awake();
	}

	void OnEnable()
	{
		BuildRegionInventory();

		// The region must be set before SetNationInfo, which rebuilds bossDungeonList ahead of the
		// dungeon detail step.
		selectRagionID = 650000;
		SetNationInfo();

		selectDungeonID = 888888;
		SetScenarioInfo();
	}

	private void BuildRegionInventory()
	{
		// Tutorial regions are listed first, then regions below id 610000 with difficulty 0. A
		// tutorial region that passes both tests is listed twice.
		regionList.Clear();

		Dictionary<uint, DataRegion> dic = DataRegion.GetDicDataRegion();

		foreach(KeyValuePair<uint, DataRegion> iter in dic)
		{
			if(((DataRegion.eRegionID)iter.Value.GetID()).ToString().Contains("TUTORIAL"))
			{
				regionList.Add(iter.Value);
			}
		}
		
		foreach(KeyValuePair<uint, DataRegion> iter in dic)
		{
			if(iter.Value.GetID() < 610000 && iter.Value.GetDIFFICULTY() == 0)
				regionList.Add(iter.Value);
		}

		regionInven.BuildInventory(regionList.Count, OnRefreshRegion, gameObject);
	}

	private void OnRefreshRegion(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;
			if (index < regionList.Count)
			{
				line.go[i].SetActive(true);
				// The slot name holds the region id, which OnClickNation parses back.
				line.go[i].name			= regionList[index].GetID().ToString();

				UILabel nameLabel = GetLabel("Name", line.go[i]);
				nameLabel.text = regionList[index].GetNAME();

				UISprite natSprite = GetSprite("NationImage", line.go[i]);
				natSprite.spriteName = "Rose2";
				
				// Checks ENation values 0 through 8 against the region's enum name; a later match
				// overwrites an earlier one, and "Rose2" stays when none match.
				for(int j = 0; j <= 8; j++)
				{
					string sNation = ((ENation)j).ToString().ToUpper();
					if(((DataRegion.eRegionID)regionList[index].GetID()).ToString().Contains(sNation))
					{
						natSprite.spriteName = ((ENation)j).ToString();
						natSprite.MakePixelPerfect();
					}
				}

			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}

	private void SetNationInfo()
	{
		if( selectRagionID == 0 ) // 처음 화면 
		{
			nationState.SetActive("SelectOff");
		}
		else	// 로얄 아카데미나 국가일 경우 보스 정보 OPEN
		{
			nationState.SetActive("SelectOn");
			labelTitle.text = DataRegion.GetByID(selectRagionID).GetNAME();
			BuildScenarioInventory();
		}
	}

	private void BuildScenarioInventory()
	{
		bossDungeonList.Clear();

		// Tutorial regions list only the prologue dungeon. Other regions list type-3 dungeons
		// whose enum name contains "E_" and whose open battle area is in this region.
		if(((DataRegion.eRegionID)selectRagionID).ToString().Contains("TUTORIAL"))
		{
			DataDungeon dataDungeon = DataDungeon.GetByEnumID(DataDungeon.eDungeonID.PROLOGUE_DUNGEON.ToString());
			bossDungeonList.Add(dataDungeon);
		}

		else
		{
			Dictionary<uint, DataDungeon> dic = DataDungeon.GetDicDataDungeon();
			
			foreach(KeyValuePair<uint, DataDungeon> iter in dic)
			{
				DataDungeon dungeonData = iter.Value;
				
				if(dungeonData.GetTYPE() == 3)
				{
					uint id = dungeonData.GetID();

					if((((DataDungeon.eDungeonID)id).ToString().Contains("E_")) &&
					   dungeonData.GetBATTLEAREA_ID().GetREGION_ID().GetID() == selectRagionID &&
					   dungeonData.GetBATTLEAREA_ID().GetOPEN_FLAG())
					
					{
						bossDungeonList.Add(dungeonData);
					}
				}
			}
		}

		scenarioInven.BuildInventory(bossDungeonList.Count, OnRefreshScenario, gameObject);
	}

	private void OnRefreshScenario(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;
			if (index < bossDungeonList.Count)
			{
				line.go[i].SetActive(true);

				line.go[i].name = bossDungeonList[index].GetID().ToString();
				
				XSUIState  scenarioState = line.go[i].GetComponentInChildren<XSUIState>();

				if(bossDungeonList[index].GetID() == 888888)
				{
					scenarioState.SetActive("Prologue");
					Lock(line.go[i], false, LockStyle.Gray);
				}
				else  if(bossDungeonList[index].GetID() > 0)
				{
					GameObject	go	= scenarioState.SetActive("Boss");

					UISprite iconSprite		=	GetSprite( "ScenarioImage", go);
					iconSprite.spriteName	=	bossDungeonList[index].GetDUNGEON_BOSS_MONSTER_ID().GetICON_NAME();
					
					// Grayed while the player's LastDungeonID is at or below this dungeon's id.
					Lock(line.go[i], Root.Instance.UserInfo.LastDungeonID <= bossDungeonList[index].GetID(), LockStyle.Gray);
				}
				else
				{
					scenarioState.SetActive("Prologue");
					Lock(line.go[i], false, LockStyle.Gray);
				}
								
				// 목록이 제대로 뜨지않는 버그 수정
				if(line.go[i].GetComponent<UICheckbox>().isChecked)
				{
					line.go[i].GetComponent<UICheckbox>().optionCanBeNone = true;
					line.go[i].GetComponent<UICheckbox>().isChecked = false;
					line.go[i].GetComponent<UICheckbox>().optionCanBeNone = false;
				}
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}

	private void SetScenarioInfo()
	{
		if( selectDungeonID == 0 )
		{
			scenarioState.SetActive("SelectOff");
		}
		else
		{
			GameObject go			= scenarioState.SetActive("SelectOn");	
			// The selected id must exist in DataDungeon, since the result is used without a null
			// check.
			labelSubTitle.text		= DataDungeon.GetByID(selectDungeonID).GetBATTLEAREA_ID().GetNAME();
			labelDesc.text			= Localization.Localize("UI_LABEL_SCENARIO_" + selectDungeonID);
			
			// 시나리오 UI 버튼 (시나리오 재시청 / 프롤로그 재시청)

			UIGrid iGrid = go.GetComponentInChildren<UIGrid>();

			// 일단 전체 비활성
			for(int i=0; i<iGrid.transform.childCount; ++i)
				iGrid.transform.GetChild(i).gameObject.SetActive(false);

			// Every grid button was just hidden. Child 0 is always shown, child 2 only for 888888,
			// and child 1 stays hidden.
			Transform child			= iGrid.transform.GetChild(0);
			
			// 시나리오 버튼 표시
			if(child != null)
				child.gameObject.SetActive(true);

			if(selectDungeonID == 888888)
			{
				child = iGrid.transform.GetChild(2);

				// 프롤로그 버튼 표시
				if(child != null)
					child.gameObject.SetActive(true);
			}

			// Repacks the grid so the visible buttons sit together.
			iGrid.Reposition();
		}
	}

	private void SetScriptList()
	{
		listScript.Clear();

		if(selectDungeonID == 888888)
		{
			// The prologue gets eight keys in start and end pairs: START00, END00, START01, and so
			// on up to END03.
			for(int i = 0; i < 4; ++i)
			{
				listScript.Add("TUTORIAL_BATTLESCRIPT_START0" + i);
				listScript.Add("TUTORIAL_BATTLESCRIPT_END0" + i);
			}
		}
		else
		{
			// Other dungeons get the boss event start and end scripts. The wave battle script is
			// added only when its localization entry exists and is non-empty.
			listScript.Add(DataLocalization.GetEnumIDByID(GameHelper.GetShowBossEventScriptID(selectDungeonID, true, true)));
			listScript.Add(DataLocalization.GetEnumIDByID(GameHelper.GetShowBossEventScriptID(selectDungeonID, false, true)));

			string battleEventID = string.Format("WAVE_BATTLESCRIPT_SCENARIO_{0}", selectDungeonID);
			DataLocalization data = DataLocalization.GetByEnumID(battleEventID);

			if(data != null && string.IsNullOrEmpty(DatabaseHelper.OnLocalization(battleEventID)) == false)
				listScript.Add(battleEventID);
		}
	}
	
	private void OnClickNation(GameObject go)
	{
		Debug.Log(go.name);

		selectRagionID = uint.Parse(go.name);
		// Picking a region clears the dungeon choice, so the detail panel goes back to
		// "SelectOff".
		selectDungeonID = 0;
		SetNationInfo();
		SetScenarioInfo();
	}

	private void OnClickScenario(GameObject go)
	{
		// Outside the Dev_GF server type, dungeons past LastDungeonID are refused; 888888 is
		// always allowed.
		if( Root.Instance.buildSettings.serverType != BuildSettings.ServerType.Dev_GF &&
			uint.Parse(go.name) != 888888)
		{
			if(Root.Instance.UserInfo.LastDungeonID < uint.Parse(go.name))
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", "MSG_LOCK_DUNGEON_REPLAY", "CONFIRM", null);
				return;
			}
		}
		
		Debug.Log(go.name);		
		selectDungeonID = uint.Parse(go.name);		
		SetScenarioInfo();
	}
	
	private void OnClickTalkReplay(GameObject go)
	{
		SetScriptList();

		ScenarioRoot.scenarioEnumID = listScript;
		StartCoroutine(SceneManager.Instance.LoadScenario());
	}

	private void OnClickAddTalkReplay(GameObject go)
	{
		listScript.Clear();

		// The scenario loader gets a list holding a single empty key.
		listScript.Add(string.Empty);

		ScenarioRoot.scenarioEnumID = listScript;
		StartCoroutine(SceneManager.Instance.LoadScenario());
	}

	private void OnClickPrologueReplay(GameObject go)
	{
		GameObject prologue = (GameObject)Instantiate(prologuePrefab);

		Vector3 localScale		= prologue.transform.localScale;
			// Scale and world position are read from the new instance and then written back as
			// local values once it is parented here.
			localScale			= new Vector3(localScale.x, prologue.transform.localScale.y, prologue.transform.localScale.z);

		Vector3 localPosition	= prologue.transform.position;
			localPosition		= new Vector3(localPosition.x, prologue.transform.position.y, prologue.transform.position.z);

		prologue.transform.parent			= this.transform;
		prologue.transform.localScale		= localScale;
		prologue.transform.localPosition	= localPosition;
		
		prologue.SetActive(true);
	}
}
