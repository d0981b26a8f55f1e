/*
 * Runs the bottom menu bar: shortcut buttons that open windows, plus notice badges and navigation
 * markers that show when something needs attention. OnEnable looks up controls, hides the guild
 * button while a visitor browses a guild, and refreshes both sets of markers. It also registers
 * five Messenger listeners, which OnDisable removes again, so other code can request a refresh or
 * a shortcut by event name while the menu is active. Both refresh methods return at once for a
 * visiting user, leaving the markers as they were.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UIBottomMenu : UIManager
{
	/// <summary>
	/// Positions in goNotice; the array needs an entry at each index up to Inventory.
	/// </summary>
	enum Type
	{
		Unit,
		NationSkill,
		Mission,
		Ally,
		MailBox,
		Shop,
		Inventory,
		Guild,
	}	

	protected GameObject effClick;

	public GameObject[]	goNotice;
	public GameObject[]	goNavigation;
	
	public override void Awake()
	{
		base.Awake();
	}

	private void OnEnable()
	{
		effClick	= GetControlGameObject("EffClick", null);

		GameObject btnGuild = GetControlGameObject("btnGuild", gameObject);
		if (btnGuild != null) {
			// The button is hidden only when a visitor is viewing the guild window in its ToVisit
			// state.
			btnGuild.SetActive ( !(Root.IsVisitUser && UIGuild.instance != null && UIGuild.instance.CurrentState == UIGuild.State.ToVisit) );
		}

		RefreshButtonMenuNotice();
		RefreshButtonMenuNavigation();

		Messenger.AddListener("RefreshButtonMenuNotice", RefreshButtonMenuNotice);
		Messenger.AddListener("RefreshButtonMenuNavigation", RefreshButtonMenuNavigation);
		Messenger<int>.AddListener("OnRefreshOption", OnRefreshOption);

		Messenger<GameObject>.AddListener("OnClickGuild", OnClickGuild);
		Messenger<GameObject>.AddListener("OnClickShortCutShop", OnClickShortCutShop);
	}

	private void OnDisable()
	{
		Messenger.RemoveListener("RefreshButtonMenuNotice", RefreshButtonMenuNotice);
		Messenger.RemoveListener("RefreshButtonMenuNavigation", RefreshButtonMenuNavigation);
		Messenger<int>.RemoveListener("OnRefreshOption", OnRefreshOption);

		Messenger<GameObject>.RemoveListener("OnClickGuild", OnClickGuild);
		Messenger<GameObject>.RemoveListener("OnClickShortCutShop", OnClickShortCutShop);
	}

	void OnRefreshOption(int flag) {		
		// flag is a bit set; only the OPTION_NAVIGATE bit triggers a navigation refresh.
		if((flag & (int)NetworkControlFlag.OPTION_NAVIGATE) > 0){
			RefreshButtonMenuNavigation();
		}
	}

	protected void OnShowClickEffect(Vector3 pos)
	{
		if( effClick != null	)
		{
			// Deactivating first means every click goes through a fresh activation at the new
			// spot; z is kept so the effect's depth does not change.
			effClick.SetActive(false);
		}

		if( effClick != null	)
		{
			effClick.transform.localPosition = new Vector3(pos.x, pos.y, effClick.transform.localPosition.z);
			effClick.SetActive(true);
		}
	}

	void OnCheckSummon(UICheckbox box)
	{

	}
	
	void OnClickBottomMenu(GameObject go)
	{
		Debug.Log( "OnClickBottomMenu() " + go.name );

		OnShowClickEffect( go.transform.localPosition);
	}
	
	void OnClickShop(GameObject go)
	{
		GameObject parent = UIWindowManager.Instance.GetUIWindow("Shop").gameObject;

		parent.SetActive(true);
		parent.GetComponent<UIShop>().SetShopStateByCurrent();
	}

	/// <summary>
	/// Reached through the OnClickShortCutShop event; unlike OnClickShop, it always opens the
	/// Character tab.
	/// </summary>
	void OnClickShortCutShop(GameObject go)
	{
		GameObject parent = UIWindowManager.Instance.GetUIWindow("Shop").gameObject;

		parent.SetActive(true);
		parent.GetComponent<UIShop>().SetShopState(UIShop.Tab.Character);
	}

	/// <summary>
	/// 좌측하단 버튼에 대한 갱신 
	/// </summary>
	void RefreshButtonMenuNotice()
	{
		if (Root.IsVisitUser) {
			return;
		}
		
		// Unit, Ally and Inventory badges show their new-item counts when above zero; the other
		// badges are always cleared and hidden here.
		if (goNotice[(int)Type.Unit] != null) {
			goNotice[(int)Type.Unit].SetActive(CharInfo.newLableCount > 0 );
			
			GetLabel("Count", goNotice[(int)Type.Unit]).text = CharInfo.newLableCount.ToString();
		}
		
		if (goNotice[(int)Type.NationSkill] != null) {
			goNotice[(int)Type.NationSkill].SetActive(false);
			
			GetLabel("Count", goNotice[(int)Type.NationSkill]).text = string.Empty;
		}

		if (goNotice[(int)Type.Mission] != null) {
			goNotice[(int)Type.Mission].SetActive(false);
			
			GetLabel("Count", goNotice[(int)Type.Mission]).text = string.Empty;
		}

		if (goNotice[(int)Type.Ally] != null) {
			goNotice[(int)Type.Ally].SetActive(AllyInfo.newLableCount > 0 );
			GetLabel("Count", goNotice[(int)Type.Ally]).text = AllyInfo.newLableCount.ToString();
		}
		
		if (goNotice[(int)Type.MailBox] != null) {
			goNotice[(int)Type.MailBox].SetActive(false);
			
			GetLabel("Count", goNotice[(int)Type.MailBox]).text = string.Empty;
		}

		if (goNotice[(int)Type.Shop] != null) {
			goNotice[(int)Type.Shop].SetActive(false);
			
			GetLabel("Count", goNotice[(int)Type.Shop]).text = string.Empty;
		}
		
		if (goNotice[(int)Type.Inventory] != null) {
			goNotice[(int)Type.Inventory].SetActive(InvenItem.newCount > 0 );
			
			GetLabel("Count", goNotice[(int)Type.Inventory]).text = InvenItem.newCount.ToString();
		}
	}

	// 좌측상단 8개 버젼
	void RefreshButtonMenuNavigation()
	{
		if ( Root.IsVisitUser ) {
			return;
		}
		UserInfo userInfo	= Root.Instance.UserInfo;			

		// Markers 0, 1, 6 and 7 appear only while SettingPrefs.GameAlarm is false. Markers 0 and 6
		// look for a deck character whose upgrade or equipment upgrade is possible and stop at the
		// first one found.
		if( goNavigation[0] != null )
		{
			goNavigation[0].SetActive(false);
			
			if( !SettingPrefs.Instance.GameAlarm) {
				List<CharInfo> charlist = userInfo.characterListRef;

				if (charlist != null) {
					foreach (CharInfo character in charlist)  {
						if (userInfo.IsSettingDeck(character) && NavigateHelper.UpgradeIsPossibleCharacter(character)) {
							goNavigation[0].SetActive(true);
							break;
						}
					}
				}
			}
		}
		
		if( goNavigation[1] != null )
		{
			goNavigation[1].SetActive(false);
			
			if( !SettingPrefs.Instance.GameAlarm){
				if (NavigateHelper.UpgradeIsPossibleNationSkill()) {
					goNavigation[1].SetActive(true);
				}
			}
		}
		
		if( goNavigation[2] != null )
		{
			goNavigation[2].SetActive(false);
		}
		
		if( goNavigation[3] != null )
		{
			goNavigation[3].SetActive(false);
		}
		
		if( goNavigation[4] != null )
		{
			goNavigation[4].SetActive(MailInfo.notConfirmCount > 0 );
		}
		
		if( goNavigation[5] != null )
		{
			uint[] checkRebuy = {	1410014, // 무료 결제10회
									1410012, // 무료 결제 30회
									1410007, // 무료 결제
									1410009, // 일퀘 결제
									1410020 };// 주간 결제

			bool isShow = false;
			// isShow becomes true if any listed rebuy entry has no expiry or has expired: an
			// expiry an hour before server time gives a negative span. Once it is set, the check
			// at the loop top ends the loop.
			for(int i=0; i<checkRebuy.Length; ++i)
			{
				if( isShow == true )
					break;

				RebuyInfo info = userInfo.GetRebuyLocalInfo( checkRebuy[i] );
				TimeSpan ts = info._expiredTime - TimeHelper.GetServerCurrentTime();

				if(info.expiredTime == null)
					isShow = true;

				if( TimeSpan.Zero > ts)
					isShow = true;
			}

			// An uncollected daily or weekly pay-mission reward also shows the marker. When the
			// PAY category list is null, marker 5 is left as it was.
			List<CompletionInfo> category = userInfo.GetCompletionByCategory((int)ECompletionCategory.PAY);

			if( category != null) {
				category = category.FindAll(c => c.rewardState == (int)ECompletionRewardState.NOT_GAIN &&
					(((int)ECompletionType.DAILYMISSION_COMPLETE_PAY == c.type) ||  ((int)ECompletionType.WEEKLYMISSION_COMPLETE_PAY == c.type))
				);
			
				if(category.Count > 0){
					isShow = true;
				}	

				goNavigation[5].SetActive(isShow);
			}
		}
		
		if( goNavigation[6] != null )
		{	

			goNavigation[6].SetActive(false);
			
			if( !SettingPrefs.Instance.GameAlarm)
			{
				// 캐릭터별로 강화/진화 검사
				List<CharInfo> charlist = userInfo.characterListRef;
				if (charlist != null) {
					foreach(CharInfo character in charlist) {						
						if (userInfo.IsSettingDeck(character) && NavigateHelper.UpgradeIsPossibleCharacterEquip(character)) {
							goNavigation[6].SetActive(true);
							break;
						}
					}
				}
			}
		}

		if (goNavigation [7] != null) {
			goNavigation[7].SetActive( SettingPrefs.Instance.GameAlarm == false && Root.Instance.UserInfo != null && Root.Instance.UserInfo.GuildAlert > 0 );
		}
	}
	
	void OnClickSelectWorld(GameObject go)
	{
		// World selection needs free character and item slots; if either is full, an alert is
		// shown and the window stays closed.
		if(!Root.Instance.UserInfo.isEnoughCharacterInventory()) {
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", 
				"MSG_CHARACTER_SLOT_IS_FULL",
				"CONFIRM", null,string.Empty);
			return;
		}
		if(!Root.Instance.UserInfo.isEnoughItemInventory()) {
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", 
				"MSG_ITEM_SLOT_IS_FULL",
				"CONFIRM", null,string.Empty);
			return;
		}
        UIWindowManager.Instance.OnShowUIWindow("SelectWorld", true);
	}

	void OnClickGuild(GameObject go)
	{
		if ( !GameHelper.isOpenContents("Guild"))
		{
			MessageBoxHelper.ShowMessageBoxKey_OneButton("ALERT", 
				"ERROR_GAME_UNDER_CONSTRUCTION",
				"CONFIRM", null,string.Empty);
			return;
		}

		// For a visitor, the guild is fetched from the server by the visited user's key; otherwise
		// the user's own Guild window opens.
		if ( Root.IsVisitUser ) {
			NetworkManager.Instance.Call(GuildDef.NetworkCallback.GetGuildByUserKey_Visit, "GuildService.getGuildByUserKey", Root.VisitUserKey);
		} else {
			UIWindowManager.Instance.OnShowUIWindow("Guild", true);
		}
	}
}
