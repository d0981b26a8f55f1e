/*
 * Shows the pre-match screen for a ranked arena bout: the player's deck on one side, the matched
 * opponent on the other, each with nickname, rank and deck power, plus an option to draw a new
 * opponent. All data comes from the shared arena info in GameDataManager. OnEnable draws both
 * sides, shows the refresh price and the honor label, starts the state machine, and subscribes to
 * deck-list events that redraw only the player's side; OnDisable undoes the subscription and stops
 * the machine. Refreshing the opponent asks for confirmation when it costs gold, checks the
 * player's gold and calls refreshMatchUser. Its callback replaces the enemy data, redraws, and
 * re-enables the enemy tween, whose finish shows the refresh button again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class : UIArenaWait
/// Desc : 아레나 대전 상대를 확인하고 입장합니다.
/// </summary>
public class UIArenaWait : FSM<UIArenaWait.State>
{
	/// <summary>
	/// Enter is used by OnClickChallenge as a guard against entering twice; neither state does any
	/// work of its own.
	/// </summary>
	public enum State
	{
		Idle,
		Enter
	}

	#region Field and Property
    // static const
    private const int REVISION_MATCH_COUNT = 5;

    // penal
    public UICharacterFrameMid[] ally;
    public UICharacterFrameMid[] enemy;
    /// <summary>
    /// Toggled off and on after a refresh; its finish callback, OnFinishTweenEnemy, decides whether
    /// the refresh button comes back.
    /// </summary>
    public PlayTweenOnEnable twEnemy;

    // btn
    public GameObject btnRefreshMatchUser;
    
    // label
    public UILabel nickAlly;
    public UILabel nickEnemy;
    public UILabel rankAlly;
    public UILabel rankEnemy;
    public UILabel deckPowerAlly;
    public UILabel deckPowerEnemy;

	// internal param
    public ArenaUserInfo myArenaInfo;
    public ArenaUserInfo matchUser;

    // label
    public UILabel refreshCostGold;
    #endregion
    
    #region NGUI Callback - No Touch

	private void OnEnable()
	{
        RefreshAlly();
		RefreshEnemy();

        if (refreshCostGold != null) {
            // The price is read from the server property path prices/refreshArenaMatchUser; the
            // label is optional.
            refreshCostGold.text = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>(new object[] { "prices", "refreshArenaMatchUser" }).ToString();
        }

        // The honor object is shown only when addPoint is above zero, with the label formatted
        // from that value.
        GameObject honor = GetControlGameObject("Honor", gameObject);
        if (honor != null) {
            honor.SetActive(GameDataManager.Instance.GetArenaInfo().addPoint > 0);

            if (honor.activeSelf == true) {
                UILabel valueLabel = GetControlComponent<UILabel>("labelValue", honor);
                if (valueLabel != null) {
                    valueLabel.text = string.Format(Localization.instance.Get ("UI_LABEL_ARENA_WAIT_DESC"), GameDataManager.Instance.GetArenaInfo().addPoint);
                }
            }
        }

		StartFSM();
		// The listener is added here and removed in OnDisable, so only an enabled screen reacts to
		// deck changes.
		Messenger.AddListener("OnRefreshArenaDeckList", OnRefreshArenaDeckList);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("OnRefreshArenaDeckList", OnRefreshArenaDeckList);
		EndFSM();
	}
	
	private IEnumerator OnState_Idle()
	{
		// The state coroutine only waits a frame at a time until the state changes.
		while (IsNotChangedState)
		{
			yield return null;
		}
	}

	private IEnumerator OnState_Enter()
	{
		while (IsNotChangedState)
		{
			yield return null;
		}
	}
	#endregion

	#region Call Back
	private void OnRefreshArenaDeckList()
	{
		RefreshAlly();
	}
	#endregion

    #region Method - no touch
    /// <summary>
    /// Fills at most REVISION_MATCH_COUNT (5) frames, and never more than the ally array holds; an
    /// empty deck slot resets its frame.
    /// </summary>
    private void RefreshAlly()
    {
        DeckInfo deckInfo = Root.Instance.UserInfo.GetCurrentDeckInfo();
        for (int i = 0; i < REVISION_MATCH_COUNT; ++i)
        {
            if ( i < ally.Length )
            {
                CharInfo cInfo = deckInfo.GetCharInfo(i);
                if (cInfo != null)
                {
                    ally[i].SetPlayerCharacterID((int)cInfo.ID, cInfo.Level, cInfo.LvEnchant, cInfo.ultimate, GameDataManager.Instance.IsLike(cInfo.Key));
                }
                else
                {
                    ally[i].Reset();
                }
            }
        }

        nickAlly.text = Root.Instance.UserInfo.Nickname;

		ArenaUserInfo allyArenaUserInfo = GameDataManager.Instance.GetArenaInfo().myUserInfo;
        // A missing info or a rank of 0 is shown as "-".
        rankAlly.text = (allyArenaUserInfo == null || allyArenaUserInfo.rankingInList == 0) ? "-" : allyArenaUserInfo.rankingInList.ToString();
        deckPowerAlly.text = deckInfo.GetAttackPower().ToString();
    }

    private void RefreshEnemy()
    {
        Debug.LogError("COUNT l "+Root.Instance.UserInfo.ArenaRecord.totalMatchCount);
        // With 5 or fewer matches played (0 to 5 pass, 6 does not), the stored enemy itself is
        // weakened. Its rank and title are zeroed, and each enemy character becomes its root
        // character at level 1 with no equipment and fixed skill and slot strings. This changes
        // the shared arena data, not just what is shown.
        if(Root.Instance.UserInfo != null && Root.Instance.UserInfo.ArenaRecord.totalMatchCount <= REVISION_MATCH_COUNT)
        {
            GameDataManager.Instance.GetArenaInfo().enemyUserInfo.rankingInList = 0;
            GameDataManager.Instance.GetArenaInfo().enemyUserInfo.ally.arenaTitle = 0;
            for(int i = 0; i < REVISION_MATCH_COUNT; i++)
            {
                CharInfo ci = GameDataManager.Instance.GetArenaInfo().GetEnemyInfo(i);
                if(ci != null)
                {
                    ci.SkillLevel = "01000000";
                    ci.OpenEquipmentSlot = "000";
                    // Replaces the character's ID with the ID of the root character of its data.
                    ci.ID = ci.CharacterData.GetROOT_CHARACTER().GetID();
                    ci.Level = 1;
                    ci.equipList.Clear();
                }
            }
        }
        
        // Enemy power is the sum of each present character's total attack power including the
        // enemy nation skill bonus; for example 1200 and 800 give 2000.
        int attackPower = 0;
        for (int i = 0; i < REVISION_MATCH_COUNT; ++i)
        {
            if (i < enemy.Length)
            {
                CharInfo cInfo = GameDataManager.Instance.GetArenaInfo().enemyInfos[i];
                if (cInfo != null)
                {
					enemy[i].SetPlayerCharacterID((int)cInfo.ID, cInfo.Level, cInfo.LvEnchant, cInfo.ultimate, false);
                    attackPower += cInfo.GetTotalAttackPower(GameDataManager.Instance.GetArenaInfo().GetEnemyNationSkillAttackPower());
                }
                else
                {
                    enemy[i].Reset();
                }
            }
        }

		ArenaUserInfo enemyArenaUserInfo = GameDataManager.Instance.GetArenaInfo().enemyUserInfo;
        nickEnemy.text = enemyArenaUserInfo.ally.Nickname;
        // Same "-" rule as the player side for a missing info or rank 0.
        rankEnemy.text = ( enemyArenaUserInfo == null || enemyArenaUserInfo.rankingInList == 0 ) ? "-" : enemyArenaUserInfo.rankingInList.ToString();
        deckPowerEnemy.text = attackPower.ToString();
    }
    #endregion

	#region NGUI Touch Event
	private void OnClickChallenge(GameObject go)
	{
		if (CurrentState != State.Enter)
		{
			// The scene change is requested first, then the state moves to Enter so a second click
			// does nothing.
			SceneManager.Instance.ChangeScene("10.PlayArena", true);
 			ChangeState(State.Enter);
			Debug.Log("enter arean!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		}
	}

    private void OnClickRefreshMatchUser(GameObject go)
    {
        // The price is read again at click time. Above zero, a two-button box is shown and the
        // price travels to the callback as its data string. Otherwise the request is sent straight
        // away.
        int requestGold = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>(new object[] { "prices", "refreshArenaMatchUser" });
        if ( requestGold > 0 )
        {
            string colorValue = string.Format(Localization.instance.Get( "MSG_GOLD_COLOR" ), string.Format( Localization.instance.Get( "UI_LABEL_GOLD_VALUE" ), requestGold ) ); 
            MessageBoxHelper.ShowMessageBox_TwoButton( 
                Localization.instance.Get( "ALERT" ), 
                string.Format( Localization.instance.Get( "MSG_REFRESH_ARENATARGET" ), colorValue ),
                Localization.instance.Get( "NO" ), 
                Localization.instance.Get( "YES" ), 
                OnMessageBoxCallback_RefreshMatchUser,
                requestGold.ToString() );
        }
        else
        {
            // Hides the button so no second request can be sent while one is pending;
            // OnFinishTweenEnemy decides whether it comes back.
            btnRefreshMatchUser.gameObject.SetActive(false);
            NetworkManager.Instance.Call(
                OnNetworkCallback_RefreshMatchUser,
                "ArenaService.refreshMatchUser");
        }
    }

    private void OnMessageBoxCallback_RefreshMatchUser( int buttonIndex , string data )
    {
        // Only button index 1 proceeds; any other index closes without doing anything.
        if ( buttonIndex == 1 )
        {
            int requestGold = 0;
            // The data string is the price passed when the box was shown; if it does not parse,
            // nothing happens.
            if ( int.TryParse( data, out requestGold ) )
            {
                // A local gold check; when gold is short, a box offering the shop is shown and no
                // request is sent.
                if ( requestGold <= Root.Instance.UserInfo.Gold )
                {
                    btnRefreshMatchUser.gameObject.SetActive(false);
                    NetworkManager.Instance.Call(
                        OnNetworkCallback_RefreshMatchUser,
                        "ArenaService.refreshMatchUser");
                }
                else
                {
                    MessageBoxHelper.ShowMessageBoxKey_TwoButton( 
                        Localization.Localize( "CONFIRM" ), 
                        Localization.instance.Get("ERROR_GAME_NOTENOUGH_GOLD"), 
                        Localization.Localize( "CONFIRM" ), 
                        "UI_LABEL_SHOP", 
                        GameHelper.OnMessageBoxCallback_Recharge );    
                }
            }
        }
    }

	private void OnNetworkCallback_RefreshMatchUser(Hashtable result)
	{
        // The server returns gold as a long, which is narrowed to int; the top menu is then told
        // to redraw.
        Root.Instance.UserInfo.SetGold((int)(long)result["gold"]);
		Messenger.Broadcast( "OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER );

		Hashtable enemyUserHash = (Hashtable)result["enemyUser"];

        ArenaUserInfo enemyArenaUserInfo = new ArenaUserInfo(enemyUserHash,true);
		GameDataManager.Instance.GetArenaInfo().enemyKey = enemyArenaUserInfo.ally.Key;
		GameDataManager.Instance.GetArenaInfo().enemyUserInfo = enemyArenaUserInfo;
		GameDataManager.Instance.GetArenaInfo().isFriendship = false;
        // The server's addPoint plus the configured victoryArenaPoint, e.g. 10 + 20 = 30, which
        // the honor label then shows.
        GameDataManager.Instance.GetArenaInfo().addPoint = (int)(long)result["addPoint"] + NetworkManager.Instance.ServerProperty.GameExtraInfos<int>(new object[] { "etc", "victoryArenaPoint" });

		ArrayList characters = (ArrayList)result["characters"];
        // Loops over the enemy frames, not the returned list, so slots past the returned
        // characters are set to null. With 5 frames and 3 characters, slots 3 and 4 are cleared
        // and no character from the old opponent stays.
        for ( int i = 0; i < enemy.Length; i++)
		{
            if (i < characters.Count)
            {
                Hashtable characterHash = (Hashtable)characters[i];
                uint charKey = uint.Parse( (string)characterHash["characterKey"] );
                CharInfo charInfo = new CharInfo(charKey, uint.Parse((string)characterHash["characterID"]));
                GameHelper.SetCharInfoByHashtable(charInfo, characterHash);
                GameDataManager.Instance.GetArenaInfo().SetEnemyInfo(charInfo, i);
            }
            else
            {
                GameDataManager.Instance.GetArenaInfo().SetEnemyInfo(null, i);
            }
		}

		ArrayList equipItems = (ArrayList)result["equipItems"];
		GameDataManager.Instance.GetArenaInfo().SetEnemyEquipItems(equipItems);
		GameDataManager.Instance.GetArenaInfo().NationSkill = (Hashtable)result["enemyUser"];
		// Set after enemyUserInfo was replaced above, so it lands on the new opponent.
		GameDataManager.Instance.GetArenaInfo().enemyUserInfo.rankingInList = (int)(long)result["rank"];

        // The tween is reset and its object turned off, the enemy side is redrawn, and the object
        // is turned back on.
        twEnemy.Reset();
        twEnemy.gameObject.SetActive( false );
        
        // Runs the same few-matches rule as OnEnable on the new opponent before drawing it.
        RefreshEnemy();
        twEnemy.gameObject.SetActive( true );

        GameObject honor = GetControlGameObject("Honor", gameObject);
        if (honor != null) {
            honor.SetActive(GameDataManager.Instance.GetArenaInfo().addPoint > 0);
            
            if (honor.activeSelf == true) {
                UILabel valueLabel = GetControlComponent<UILabel>("labelValue", honor);
                if (valueLabel != null) {
                    valueLabel.text = string.Format(Localization.instance.Get ("UI_LABEL_ARENA_WAIT_DESC"), GameDataManager.Instance.GetArenaInfo().addPoint);
                }
            }
        }
	}

    private void OnFinishTweenEnemy( UITweener tw )
    {
        // The refresh button returns only when the price is above zero; at zero or below it stays
        // hidden after the tween.
        btnRefreshMatchUser.gameObject.SetActive(NetworkManager.Instance.ServerProperty.GameExtraInfos<int>(new object[] { "prices", "refreshArenaMatchUser" }) > 0);
    }
	#endregion
}
