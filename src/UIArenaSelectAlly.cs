/*
 * Shows the player's allies in a scrolling grid for a friendly arena match, lets one be picked,
 * and then enters the arena against that ally. OnEnable takes the sorted ally list from the user
 * info and has the panel build itself, calling RefreshAllyList for each line, which names each
 * slot after its ally key. The select and visit buttons read that key back from the slot's name.
 * Entering makes two server calls in order: first it sends the own deck's character keys, then its
 * callback sends enterArena. The enterArena callback fills the shared arena info with both sides
 * and changes scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class : UIArenaSelectAlly
/// Desc : 아레나 친선전에서 대전할 동맹을 선택합니다.
/// </summary>
public class UIArenaSelectAlly : UIManager
{
	#region Field and Property
	// penal
	public XSUIDraggablePanelInventory penalList;

	// internal param
	public ArenaUserInfo myAreanInfo;
	/// <summary>
	/// Stays null until a select button is clicked, and OnClickEnter refuses to go on while it is
	/// null. OnEnable does not reset it, so a choice made before the panel was hidden is still used
	/// on the next enter.
	/// </summary>
	private ArenaUserInfo allyArenaInfo;
	#endregion

	#region Cached Field
	/// <summary>
	/// Replaced in OnEnable by whatever the user info's sorted list property returns.
	/// </summary>
	private List<KeyValuePair<uint, AllyInfo>> listAllyInfo = new List<KeyValuePair<uint, AllyInfo>>();
	#endregion

	#region NGUI Callback - No Touch
	
	public override void Awake()
	{
		base.Awake();
	}

	private void OnEnable()
	{
		// Runs each time the panel is shown, so the grid always reflects the user info's current
		// ally list.
		listAllyInfo = Root.Instance.UserInfo.sortedAllyListByLastWithPlayTime;
		BuildAllyList();
	}

	private void BuildAllyList()
	{
		// With no list the panel is not rebuilt and keeps whatever it showed before.
		if (listAllyInfo == null)
			return;

		// Passes the ally count and RefreshAllyList as the callback that fills each line of slots.
		penalList.BuildInventory(listAllyInfo.Count, RefreshAllyList, gameObject, null, null, 0);
	}

	private void RefreshAllyList(XSUIDraggablePanelInventory.Line line)
	{
		for (int i = 0; i < line.go.Length; i++)
		{
			int index = line.idx * line.go.Length + i;

			// 아이템 갯수 4개 가정시 데이터가 부족한 라인의 경우 
			// inventoryData[index] 에서 out of range 발생.
			if (index < listAllyInfo.Count)
			{
				line.go[i].SetActive(true);
				// The ally key stored as the slot name is what OnClickSelectAlly and
				// OnClickVisitUser later parse back.
				line.go[i].name = listAllyInfo[index].Key.ToString();
				UISelectAllyItem item = line.go[i].GetComponent<UISelectAllyItem>();
				RefreshAllyItem(item, listAllyInfo[index].Value);
			}
			else
			{
				line.go[i].SetActive(false);
			}
		}
	}

	private void RefreshAllyItem(UISelectAllyItem item, AllyInfo allyInfo)
	{
		// The character in slot 0 of the ally's deck is used as the ally's portrait.
		CharInfo charInfo = allyInfo.GetDeck().GetCharInfo(0);
        item.characterFrame.Setup(charInfo.ID, charInfo.Level, charInfo.LvEnchant, charInfo.ultimate, null, false );

		item.labelAllyName.text = allyInfo.Nickname;
		item.labelArenaTitle.text = Localization.instance.Get( "ARENA_" + ((EArenaTitle)allyInfo.arenaTitle).ToString() );
		// "D2" pads the title number to two digits, so title 3 gives the sprite "Rank_03".
		item.spriteArenaTitle.spriteName = "Rank_" + allyInfo.arenaTitle.ToString("D2");
		item.labelLastDate.text = TimeHelper.GetDiffTimeFromCurrentTimeAndGetString(allyInfo.LoginTime)
			+ " " + Localization.instance.Get("BEFORE")
			+ " " + Localization.instance.Get("LOGIN");
	}

	private void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}

    private void OnClickSelectAlly(GameObject go)
    {
		// The button sits two levels below the slot object whose name is the ally key; uint.Parse
		// throws if that name is not a number.
		uint key = uint.Parse(go.transform.parent.transform.parent.name);
		AllyInfo ally = Root.Instance.UserInfo.GetAlly(key);
		allyArenaInfo = new ArenaUserInfo(0, 0, ally);
    }

	private void OnClickEnter(GameObject go)
	{
		if (allyArenaInfo == null)
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", 
			                                             "MSG_ARENA_DO_NOT_SELECT_ALLY",
			                                             "CONFIRM");
			return;
		}

        // First of two chained calls; its response is handled by
        // OnNetworkCallback_GetCharactersSimpleInfo, which then makes the enterArena call.
        NetworkManager.Instance.Call
            (this.OnNetworkCallback_GetCharactersSimpleInfo,
             "CharacterService.getCharactersSimpleInfo",
             new object[]
             {
                 Root.Instance.UserInfo.GetCurrentDeckInfo().GetDeckCharacterKeys()
             }
             );
	}

	private void OnClickVisitUser(GameObject go)
	{
		Debug.Log("OnClickVisitUser : " + go.name);
		uint userKey = uint.Parse(go.transform.parent.transform.parent.name);
		Messenger<uint>.Broadcast( "OnVisitUser", userKey );
	}

    private void OnNetworkCallback_GetCharactersSimpleInfo(Hashtable result)
    {
        // Stores the returned data on the current deck before the arena is entered.
        Root.Instance.UserInfo.GetCurrentDeckInfo().SetCharactersSimpleInfo(result);

		// An empty result means there is nothing to report; otherwise the key is de-duplicated and
		// added as a payload before the enterArena call is made.
		string key = CompletionHelper.checkCompletion (ECompletionType.EnterArenaByAlly, "0", 1);
		if (key != string.Empty) {
			key = CompletionHelper.Distinct(key);
			NetworkManager.Instance.AddPayload("checkCompletions", new object[]{ key });
		}

        // Sends the selected ally's key and 1; the response goes to OnNetworkCallback_EnterArena.
        NetworkManager.Instance.Call(
            this.OnNetworkCallback_EnterArena, 
            "ArenaService.enterArena",
            new object[] { allyArenaInfo.ally.Key, 1 } );
    }

	private void OnNetworkCallback_EnterArena(Hashtable result)
	{
		// Reset first so nothing from an earlier match is left in the shared arena info.
		GameDataManager.Instance.GetArenaInfo().Reset();
		// When myAreanInfo was never assigned, a fresh one is built from the user info.
		GameDataManager.Instance.GetArenaInfo().myUserInfo = myAreanInfo==null ? new ArenaUserInfo(Root.Instance.UserInfo, 0) : myAreanInfo;
		GameDataManager.Instance.GetArenaInfo().enemyKey = allyArenaInfo.ally.Key;
		GameDataManager.Instance.GetArenaInfo().enemyUserInfo = allyArenaInfo;
		GameDataManager.Instance.GetArenaInfo().isFriendship = true;

		// Each returned character becomes a CharInfo stored at its list index; characterKey and
		// characterID must be numeric strings.
		ArrayList characters = (ArrayList)result["characters"];
		for (int i=0; i<characters.Count; i++)
		{
			Hashtable characterHash = (Hashtable)characters[i];
			uint charKey = uint.Parse((string)characterHash["characterKey"]);
			CharInfo charInfo = new CharInfo(charKey, uint.Parse((string)characterHash["characterID"]));
			GameHelper.SetCharInfoByHashtable(charInfo, characterHash);
			GameDataManager.Instance.GetArenaInfo().SetEnemyInfo(charInfo, i);
		}

		ArrayList equipItems = (ArrayList)result["equipItems"];
		GameDataManager.Instance.GetArenaInfo().SetEnemyEquipItems(equipItems);
		GameDataManager.Instance.GetArenaInfo().NationSkill = (Hashtable)result["enemyUser"];

		// The scene is changed only after the arena info is fully filled.
		SceneManager.Instance.ChangeScene("10.PlayArena", true);
	}
	#endregion
}
