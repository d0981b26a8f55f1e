/*
 * Shows the outcome popup after a character enchant, super enchant, upgrade or combine.
 * SetResultPopup is a coroutine that waits, looks up the character by key, fills the mid frame,
 * and picks a result state, text, animation and emoticon by type and success. The recombine path
 * checks cash against a cost priced by grade, confirms through a message box, attaches completion
 * payloads and calls the server. Its network callback replaces the old character with the new one
 * and reruns SetResultPopup as a Combine. targetCharacterInfo, set on each run, is the character
 * that the Facebook share and recombine handlers act on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIResultPopup : UIManager
{
	public enum EType
	{
		Enchant,
		Combine,
		Upgrade,
		SuperEnchant,
	}

	public UIUnit uiUnit;

	public UICharacterFrameMid	characterFrame;	
	public UILabel				labelResultDesc;
	public UILabel				labelSubDesc;
	public XSUIState	resultState;
	
	public GameObject btnRecombine;
	public GameObject btnFB;

	protected int				recombineCount;
	protected CharInfo          targetCharacterInfo;

	/// <summary>
	/// Success flag passed when the recombine callback reruns the popup; nothing here sets it to
	/// anything but true.
	/// </summary>
	public	bool	combineSuccess = true;
	
	/// <summary>
	/// Start with StartCoroutine; delay is in seconds. value is read only for SuperEnchant, where
	/// it is passed as the equipment slot number.
	/// </summary>
	public IEnumerator SetResultPopup(float delay, uint key, EType type, bool success = true, int value = 0)
	{
		yield return new WaitForSeconds(delay);

		// The key must belong to one of the user's characters, because the result is used below
		// without a null check.
		CharInfo charInfo				= Root.Instance.UserInfo.GetCharInfoByKey(key);
		targetCharacterInfo				= charInfo;		
		
		UIManagerHelper.SetCharacterFrameMid( characterFrame.gameObject, charInfo, false, false );		
		// Only Enchant turns the sub description back on, so the other types show the main text
		// alone.
		labelSubDesc.gameObject.SetActive(false);
		gameObject.SetActive(true);			
		
		switch( type )
		{
			case EType.Enchant:
			{
				labelSubDesc.gameObject.SetActive(true);

				if( success )
				{
					resultState.SetActive("SuccessedEnchant");

					// 강화 성공 메시지
					labelResultDesc.text	= string.Format( Localization.Localize("MSG_SUCCESSED_ENCHANT"), charInfo.CharacterData.GetNAME(), charInfo.LvEnchant.ToString());
					// The sub text shows the enchant ability gain read from the server's "etc"
					// extra info.
					labelSubDesc.text		= string.Format( Localization.Localize("MSG_SUCCESSED_ENCHANTSUB"), NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "characterEnchantAbilityUp").ToString());

					characterFrame.SetAnimation( ECharAnimation.Win );										
					characterFrame.SetFaceAnimation( EFaceAnimation.Laugh );		
					characterFrame.SetEmoticon( EEmoticon.SATISFACTION );			
					
					// Rebuilds the pre-enchant state by copying the info and lowering LvEnchant by
					// one. For example, level 3 animates from 2 to 3. Level 0 has no earlier
					// level, so no sequence plays.
					if( charInfo.LvEnchant > 0 )
					{
						CharInfo beforeInfo				= new CharInfo(charInfo);
						beforeInfo.LvEnchant = charInfo.LvEnchant - 1;
						
						ShowCharUpgradeSequence( beforeInfo, charInfo );
					}
				}
				else
				{
					resultState.SetActive("FailedEnchant");

					// 강화 실패 메시지
					labelResultDesc.text	= Localization.Localize("MSG_ENCHANT_FAILED");	
					labelSubDesc.text		= string.Format( Localization.Localize("MSG_FAILED_ENCHANTSUB"), charInfo.EnchantPoint.ToString() );

					characterFrame.SetAnimation( ECharAnimation.SitDown );										
					characterFrame.SetFaceAnimation( EFaceAnimation.Stun );		
					characterFrame.SetEmoticon( EEmoticon.CRYING );
				}

				

				break;
			}

			case EType.SuperEnchant:
			{
				// A failed super enchant or upgrade sets no state or text, so the frame shows
				// whatever was last active.
				if( success )
				{
					resultState.SetActive("SuccessedSuperEnchant");

					// 강화 성공 메시지
					labelResultDesc.text	= string.Format( Localization.Localize("MSG_SUCCESSED_SUPERENCHANT"), GameHelper.GetEquipmentNameBySlotNo( value ) );				

					characterFrame.SetAnimation( ECharAnimation.Win );										
					characterFrame.SetFaceAnimation( EFaceAnimation.Laugh );		
					characterFrame.SetEmoticon( EEmoticon.CHEERUP );		
				}					
				break;
			}

			case EType.Upgrade:
			{				
				if( success )
				{
					resultState.SetActive("SuccessedUpgrade");

					labelResultDesc.text	= string.Format( Localization.Localize("MSG_SUCCESSED_UPGRADE"), ((EGrade)charInfo.CharacterData.GetGRADE()).ToString(), charInfo.CharacterData.GetNAME());
					characterFrame.SetAnimation( ECharAnimation.Win );										
					characterFrame.SetFaceAnimation( EFaceAnimation.Laugh );		
					characterFrame.SetEmoticon( EEmoticon.CHEERUP );						
				}

				break;
			}

			case EType.Combine:
			{				
				if( success )
				{
					resultState.SetActive("SuccessedCombine");

					labelResultDesc.text	= string.Format( Localization.Localize("MSG_SUCCESSED_COMBINE"), ((EGrade)charInfo.CharacterData.GetGRADE()).ToString(), charInfo.CharacterData.GetNAME());
					characterFrame.SetAnimation( ECharAnimation.Win );										
					characterFrame.SetFaceAnimation( EFaceAnimation.Laugh );				
					characterFrame.SetEmoticon( EEmoticon.CHEERUP );
				}
				else
				{
					resultState.SetActive("FailedEnchant");

					labelResultDesc.text	= string.Format( Localization.Localize("MSG_FAILED_COMBINE"), ((EGrade)charInfo.CharacterData.GetGRADE()).ToString(), charInfo.CharacterData.GetNAME());
					characterFrame.SetAnimation( ECharAnimation.Idle );										
					characterFrame.SetFaceAnimation( EFaceAnimation.Stun );		
					characterFrame.SetEmoticon( EEmoticon.CRYING );
				}

				// The share button appears only for Facebook logins at grade 5 and above, and its
				// collider is re-enabled each time.
				if( GFSDKManager.Instance.userInfo.loginType == GFUserInfo.LoginType.FBLogin )
				{
					btnFB.SetActive( charInfo.CharacterData.GetGRADE() >= 5 );
					btnFB.GetComponent<BoxCollider>().enabled = true;
				}
				else
				{
					btnFB.SetActive( false );
				}
				break;
			}
		}
	}

	void OnDisable()
	{
		Debug.Log("whit the hell.1!!m.,m");
	}

	private void ShowCharUpgradeSequence(CharInfo beforInfo, CharInfo afterInfo)
	{
		characterFrame.ShowUpgradeSequence(beforInfo, afterInfo);
	}

	private void ShowCharUpgradeSequence(DataActor beforData, DataActor afterData)
	{
		characterFrame.ShowUpgradeSequence(beforData, afterData);
	}
	
	private void OnClickConfirm(GameObject go)
	{
		Debug.LogError( "OnClickConfirm" );
		gameObject.SetActive(false);
	}

	private void OnClickFB(GameObject go)
	{
		// Stays null until SetResultPopup has run once.
		if( targetCharacterInfo != null )
		{
			GFSDKManager.Instance.ShareLinkToFB( FB_ShareType.Combine, targetCharacterInfo.CharacterData.GetID(), null );
		}
	}
			
	private int GetCostForRecombine()
	{
		if(targetCharacterInfo == null)
		{
			return 0;
		}

		// Grade g reads price entry g-1, so grade 3 uses index 2; grade 0 also uses index 0. A
		// grade past the list's end throws.
		int	grade = (int)targetCharacterInfo.CharacterData.GetGRADE();
		ArrayList arrayList = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("prices", "reCombineCharacterByGrade");
		return int.Parse(arrayList[(grade > 0 ? grade - 1 : grade)].ToString());
	}

	private void OnClickRecombine(GameObject obj)
	{		
		// When cash is short, the handler shows a prompt to go to the shop instead of the
		// recombine confirm.
		if(!(Root.Instance.UserInfo.Cash >= GetCostForRecombine()))
		{
			MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", "ERROR_GAME_NOTENOUGH_CASH_GO_SHOP", "NO", "YES",new MessageBox.buttonDelegate(OnMessateBoxCallback_NeedToCash), string.Empty);
			return;
		}

        MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", Localization.instance.Get("MSG_RECOMBINE"), "NO", "YES",new MessageBox.buttonDelegate(OnMessageBoxCallback_ReCombineCharacter), string.Empty);
    }

	void OnMessateBoxCallback_NeedToCash(int buttonIndex, string data)
	{
		// Button index 1 is the "YES" button, given the "NO", "YES" order passed in.
		if(buttonIndex == 1)
		{
			UIWindowManager.Instance.OnShowUIWindow("Shop", true).gameObject.GetComponent<UIShop>().SetShopState(UIShop.Tab.Cash);			
		}
	}

    void OnMessageBoxCallback_ReCombineCharacter(int buttonIndex, string data)
	{
		if(buttonIndex == 1)
		{
			// The three completion strings are joined with ';' and empty ones are skipped, so "a",
			// "" and "b" give "a;b". Distinct then drops repeats.
			string completion = CompletionHelper.checkCompletion(ECompletionType.CombineCharacter, "0", 1);
			string completion2 = CompletionHelper.checkCompletion(ECompletionType.CollectCharacter, "0", 1);

			if(completion2 != string.Empty)
			{
				if(completion != string.Empty)
					completion += ";";

				completion += completion2;
			}

			// The grade check targets the grade after the current one, so a grade 3 character
			// checks "4".
			string completion3 = CompletionHelper.checkCompletion(ECompletionType.CollectCharacterByGrade, ((int)(targetCharacterInfo.GetGrade()) + 1).ToString(), 1);
			if(completion3 != string.Empty)
			{
				if(completion != string.Empty)
					completion += ";";

				completion += completion3;
			}

			if(completion != string.Empty)
			{
				completion = CompletionHelper.Distinct(completion);
				// Added ahead of the recombine Call below, so the payload is already set when that
				// request is made.
				NetworkManager.Instance.AddPayload("checkCompletions", completion);
			}
												
			NetworkManager.Instance.Call(OnNetworkCallback_ReCombineCharacter,
                                                 "CharacterService.reCombineCharacter", 
                                                 targetCharacterInfo.Key, 
                                                 targetCharacterInfo.ID);
		}
    }

    void OnNetworkCallback_ReCombineCharacter(Hashtable data)
	{		
		// The old character is removed before the new one is added. Cash arrives as a long and is
		// narrowed to int.
		Root.Instance.UserInfo.RemoveCharInfo( targetCharacterInfo );		
		Root.Instance.UserInfo.SetCash( (int)((long)data["cash"]) );

		uint oldCharacterID				= (uint)((long)data["combineCharacterID"]);
		// The combineCharacter values from the reply, both sent as long, give the key and ID of
		// the character that is added next.
		uint oldCharacterKey			= (uint)((long)data["combineCharacterKey"]);
		
		// 데이터 핸들링
		uiUnit.SelectedCharacterInfo	= Root.Instance.UserInfo.AddNewCharInfo( oldCharacterKey, oldCharacterID );

		// 결과창 Seq 애니메이션 재생되도록
		GameObject activeResult = resultState.GetActive();

		// Reactivates the "Seq" child of the current result state so its animation plays again
		// with the rerun popup.
		if( activeResult != null )
		{			
			Transform seq			= activeResult.transform.FindChild("Seq");

			if( seq != null )
			{
				seq.gameObject.SetActive( true );
			}
		}

		// Reruns with zero delay for the new character, which points targetCharacterInfo at it for
		// any further recombine.
		StartCoroutine( SetResultPopup( 0.0f, uiUnit.SelectedCharacterInfo.Key, EType.Combine, combineSuccess ) );
				
		// Refreshes the top menu so it shows the new cash total; no listener is required.
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
	}
		
	private void Update()
	{
	}
}
