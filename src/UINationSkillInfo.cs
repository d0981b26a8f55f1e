/*
 * Shows the selected nation's skill slots and lets the player learn or enchant them. Awake reads
 * two server values, a minimum user level and a step, which give each slot index its required
 * level (min + index*step). OnEnable redraws every frame's state, and each redraw ends by
 * re-running OnSelectSkill for the remembered slot, which fills the detail panel, the cost and the
 * level-up button. Clicks on a frame or on level-up lead to a message box or a server call. Each
 * server callback updates the user data, redraws and spawns an effect on the selected frame.
 */
using UnityEngine;
using System.Collections;


public class UINationSkillInfo : UIManager
{
	public XSUIState portrait;
	public UIFilledSprite imgNation;
	public GameObject selectedSkillInfo;
	public GameObject nationInfo;
	public GameObject btnSkillLevelup;
	public UILabel labelCostCashValue;
	/// <summary>
	/// Indexed by slot: frame i shows skill i of the nation, and its children SkillState, Active
	/// and Enchant are looked up by name in the methods below.
	/// </summary>
	public UISkillFrame[] skillFrames;

	/// <summary>
	/// Required user level for slot 0; slot i needs this plus i times nationSkillUserLevelStep, so
	/// with 10 and 5 slot 2 needs 20.
	/// </summary>
	int nationSkillMinUserLevel;
	int nationSkillUserLevelStep;

	/// <summary>
	/// Slot shown in the detail panel; -1 means none, which hides the panel and makes
	/// OnClickLevelUp do nothing. It stays set across redraws.
	/// </summary>
	int selectedSkillLevelIndex = -1;

	public override void Awake()
	{
		base.Awake();

		// Awake runs before OnEnable, so both values are read before the first redraw needs them.
		nationSkillMinUserLevel = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "nationSkillMinUserLevel");
		nationSkillUserLevelStep = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("etc", "nationSkillUserLevelStep");
	}

	void OnEnable()
	{
		RefreshSkillInfo();
	}

	void RefreshSkillInfo()
	{
		// The stored nation number is cast to ENation; its name picks the flag sprite, the data
		// row (upper-cased) and the portrait state.
		ENation nation = (ENation)Root.Instance.UserInfo.SelectedNation;
		
		if (imgNation != null)
		{
			imgNation.spriteName = nation.ToString();
			imgNation.MakePixelPerfect();
		}

		DataNation pData = DataNation.GetByEnumID(nation.ToString().ToUpper());

		for(int i=0; i<skillFrames.Length; i++)
		{
			// Stops at the first slot with no skill in the nation's data, leaving later frames as
			// they were.
			DataSkill skill = pData.GetSKILL_ID(i);

			if (skill == null)
			{
				Debug.LogError("Wrong Nation Setting : index " +i );
				break;
			}

			skillFrames[i].Set(skill.GetID(), null, UISkillFrame.ECurrentState.Normal, false);
			skillFrames[i].labelLevel.gameObject.SetActive(false);

			XSUIState skillStateUI = GetControlComponent<XSUIState>("SkillState", skillFrames[i].gameObject);

			// With min 10 and step 5, slot 0 needs 10 and slot 2 needs 20; slot 2 gets prevLevel
			// 15, slot 0 gets prevLevel 0.
			int requireUserLevel = nationSkillMinUserLevel+(i*nationSkillUserLevelStep);
			int prevLevel = (requireUserLevel <= nationSkillMinUserLevel) ? 0 : (requireUserLevel-nationSkillUserLevelStep);

			int userLevel = Root.Instance.UserInfo.GetNationSkillLevelByIndex(i);

			// A slot the player already has shows its level against the user level, the cap
			// checked in OnClickLevelUp. Otherwise only the first slot, or the slot exactly one
			// step past NationSkillUserLevel, is offered: Enable once the user level reaches the
			// requirement, else Purchasable. Every other slot is Disable.
			if( userLevel > 0)
			{
				GameObject activeUI = skillStateUI.SetActive("Activated");

				GetLabel("Active", activeUI).text = "Lv "+userLevel+"/"+Root.Instance.UserInfo.Level;
			}
			else if( Root.Instance.UserInfo.NationSkillUserLevel+nationSkillUserLevelStep == requireUserLevel ||
				requireUserLevel == nationSkillMinUserLevel )
			{
				if( requireUserLevel <= Root.Instance.UserInfo.Level )
				{
					skillStateUI.SetActive("Enable");						
				}
				else
				{
					skillStateUI.SetActive("Purchasable");						
				}
			}
			else
			{
				skillStateUI.SetActive("Disable");
			}

			// Each frame's own Active label shows the required user level whatever its state.
			GetLabel("Active", skillFrames[i].gameObject).text = "Lv. "+requireUserLevel;

			// Only the state child just made active gets its colour tween started.
			TweenColor tweenUI = skillStateUI.GetActive().GetComponent<TweenColor>();

			if( tweenUI  != null)
				tweenUI.enabled = true;
		}

		portrait.SetActive(nation.ToString());
		
		GetLabel("Level", nationInfo).text = "LV. "+Root.Instance.UserInfo.Level;

		// Reselecting refreshes the panel after purchases; with -1 it just hides it.
		OnSelectSkill( selectedSkillLevelIndex );
	}

	/// <summary>
	/// An owned slot (NationSkillUserLevel at or above the slot's requirement) costs gold from a
	/// curve on its current skill level. An unowned one reads a fixed price from a server list by
	/// slot index.
	/// </summary>
	int GetCostForNationSkill(int index)
	{
		int requireUserLevel = nationSkillMinUserLevel+(index*nationSkillUserLevelStep);

		if( Root.Instance.UserInfo.NationSkillUserLevel >= requireUserLevel)
		{
			int value = NetworkManager.Instance.ServerProperty.GameExtraInfos<int>("prices", "enchantNationSkillValue1");
			float extra = NetworkManager.Instance.ServerProperty.GameExtraInfos<float>("prices", "enchantNationSkillValue2");
			int recentValue = Root.Instance.UserInfo.GetNationSkillLevelByIndex(index);

			// With value 1000, extra 2 and skill level 10: 100/17600 is about 0.00568, plus 0.0088
			// is about 0.01448, times 1000 is 14.48, which rounds to 14; away-from-zero only
			// matters at exactly .5.
			double calc = value * (System.Math.Pow((float)recentValue, extra) / 17600 + 0.008799999952316284);

			return (int)System.Math.Round( calc, System.MidpointRounding.AwayFromZero );
		}
		else
		{
			System.Collections.ArrayList nationSkillUserLevelByIndex = NetworkManager.Instance.ServerProperty.GameExtraInfos<System.Collections.ArrayList>("prices", "nationSkillUserLevelByIndex");

			// The list element is parsed through its string form, so any boxed number type is
			// accepted.
			return int.Parse( nationSkillUserLevelByIndex[index].ToString() );
		}
	}

	/// <summary>
	/// Picks the button by slot state. An owned slot shows the gold enchant label, and an unowned
	/// slot the player can buy now is bought at once. The next-in-line slot shows the cash learn
	/// label, and any other slot hides the button.
	/// </summary>
	void OnSelectSkill(int index)
	{
		if( index < 0 )
		{
			selectedSkillInfo.SetActive(false);
			
			return ;
		}
		
		selectedSkillLevelIndex = index;
		
		int level = Root.Instance.UserInfo.GetNationSkillLevelByIndex(index);

		// Reads the skill back from the id the frame was given in RefreshSkillInfo.
		DataSkill pData = DataSkill.GetByID ( skillFrames[index].id );

		GetControlComponent<UISkillFrame>("SkillFrame", selectedSkillInfo).Set( pData.GetID(), null, UISkillFrame.ECurrentState.Normal, false);
		GetLabel("Name", selectedSkillInfo).text = pData.GetNAME();
		// The last argument is true while the skill level is still below the user level.
		GetLabel("Desc", selectedSkillInfo).text = GameHelper.GetSkillDesc(pData.GetID(), level, level < Root.Instance.UserInfo.Level);
		GetLabel("Level", selectedSkillInfo).text = "Lv "+level+"/"+Root.Instance.UserInfo.Level;
		selectedSkillInfo.SetActive(true);

		labelCostCashValue.text = GetCostForNationSkill(index).ToString();

		int requireUserLevel = nationSkillMinUserLevel+(index*nationSkillUserLevelStep);

		if( Root.Instance.UserInfo.NationSkillUserLevel >= requireUserLevel )
		{
			btnSkillLevelup.gameObject.SetActive(true);
			
			GetSprite("Cash", btnSkillLevelup).spriteName = "Coin";
			GetLabel("CashName", btnSkillLevelup).text = Localization.instance.Get("UI_LABEL_NATIONSKILL_ENCHANT");
		}
		else
		{
			int prevLevel = (requireUserLevel <= nationSkillMinUserLevel) ? 0 : (requireUserLevel-nationSkillUserLevelStep);
			
			Debug.LogError("Root.Instance.UserInfo.Level : "+Root.Instance.UserInfo.Level +", skillLevel : "+ requireUserLevel+ ", Root.Instance.UserInfo.NationSkillUserLevel : "+Root.Instance.UserInfo.NationSkillUserLevel + ", prevLevel :" +prevLevel);

			// An unowned slot whose requirement the user level has reached, while
			// NationSkillUserLevel is at least the previous step, is bought with no confirm box,
			// passing the required level. Because RefreshSkillInfo reselects the current slot,
			// this check also runs on every redraw.
			if( Root.Instance.UserInfo.Level >= requireUserLevel && Root.Instance.UserInfo.NationSkillUserLevel >= prevLevel )
			{
				NetworkManager.Instance.Call( OnNetworkCallback_BuyNationSkill, "ShopService.buyNationSkill", requireUserLevel);
			}
			else
			{
				if( Root.Instance.UserInfo.NationSkillUserLevel+nationSkillUserLevelStep == requireUserLevel || requireUserLevel == nationSkillMinUserLevel)
				{
					btnSkillLevelup.gameObject.SetActive(true);
					
					GetSprite("Cash", btnSkillLevelup).spriteName = "Cash";
					GetLabel("CashName", btnSkillLevelup).text = Localization.instance.Get("UI_LABEL_NATIONSKILL_LEARN");
				}
				else
				{
					btnSkillLevelup.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Frame objects are named "SkillFrame" plus their index, e.g. "SkillFrame2" gives 2; any other
	/// suffix makes int.Parse throw.
	/// </summary>
	void OnClickSkillFrame(GameObject go)
	{
		string number = go.name.Replace("SkillFrame", string.Empty);

		OnSelectSkill(int.Parse(number));
	}

	/// <summary>
	/// For an owned slot, stops with a message when the skill level has reached the user level or
	/// gold is short, else asks the server to enchant by slot index. For an unowned slot, offers
	/// the shop when cash is short, else asks to confirm and passes the required level as the box
	/// data.
	/// </summary>
	void OnClickLevelUp(GameObject go)
	{
		if( selectedSkillLevelIndex < 0 )
			return ;

		int skillLevel = nationSkillMinUserLevel+(selectedSkillLevelIndex*nationSkillUserLevelStep);

		if( Root.Instance.UserInfo.NationSkillUserLevel >= skillLevel )
		{
			if( Root.Instance.UserInfo.GetNationSkillLevelByIndex(selectedSkillLevelIndex) >= Root.Instance.UserInfo.Level )
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "UI_LABEL_NATIONSKILL_MAX_LEVEL", "CONFIRM", null, string.Empty);	
				
				return ;					
			}
			if( GetCostForNationSkill(selectedSkillLevelIndex) > Root.Instance.UserInfo.Gold )
			{
				MessageBoxHelper.ShowMessageBoxKey_OneButton("CONFIRM", "ERROR_GAME_NOTENOUGH_GOLD", "CONFIRM", null, string.Empty);		
				
				return ;
			}

			NetworkManager.Instance.Call( OnNetworkCallback_EnchantNationSkill, "UserService.enchantNationSkill", selectedSkillLevelIndex );
		}
		else
		{
			if( GetCostForNationSkill(selectedSkillLevelIndex) > Root.Instance.UserInfo.Cash )
			{
				MessageBoxHelper.ShowMessageBoxKey_TwoButton("CONFIRM", 
			                                             "ERROR_GAME_NOTENOUGH_CASH", 
			                                             "CONFIRM",
			                                             "UI_LABEL_SHOP",
			                                             GameHelper.OnMessageBoxCallback_Recharge, 
			                                             (2).ToString());

				return ;
			}

			MessageBoxHelper.ShowMessageBoxKey_TwoButton("ALERT", 
			                                             string.Format(Localization.Localize("MSG_SPECIALSKILL_LEVELUP"), GetCostForNationSkill(selectedSkillLevelIndex)), 
			                                             "NO",
			                                             "YES",
			                                             OnMessageBoxCallback_SkillLevelUp, 
			                                             skillLevel.ToString());			
		}
	}

	void OnClickBack(GameObject go)
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Loads the effect prefab by name, spawns it from the "GUI" pool, sets position and unit
	/// scale, and puts it and its children on the LobbyUI layer; a missing prefab spawns nothing.
	/// </summary>
	void OnSpawnUIEffect(Vector3 spawnPos, string name)
	{
		GameObject pPrefab = ResourceHelper.Load("Prefab/Effect/UI/"+name) as GameObject;
		
		if (pPrefab != null )
		{
			Transform trans = PathologicalGames.PoolManager.Pools["GUI"].Spawn(pPrefab.transform, spawnPos, Quaternion.identity);
			
			trans.transform.position = spawnPos;
			trans.transform.localScale = Vector3.one;
			
			GameObjectHelper.ChangeLayersRecursively(trans.gameObject, "LobbyUI");

			trans.gameObject.SetActive(true);
		}
	}

	void OnMessageBoxCallback_SkillLevelUp(int buttonIndex, string data)
	{
		// Button index 1 is the second, YES, button; data holds the required level set in
		// OnClickLevelUp.
		if( buttonIndex == 1)
		{
			NetworkManager.Instance.Call( OnNetworkCallback_BuyNationSkill, "ShopService.buyNationSkill", int.Parse(data));
		}
	}

	/// <summary>
	/// Server numbers arrive as long and are narrowed to int. Cash and NationSkillUserLevel come
	/// from the reply, but the selected slot's skill level is raised by one locally.
	/// </summary>
	void OnNetworkCallback_BuyNationSkill(System.Collections.Hashtable data)
	{
		Root.Instance.UserInfo.SetCash( (int)((long)data["cash"]) );
		Root.Instance.UserInfo.NationSkillUserLevel = (int)((long)data["targetNationSkillLevel"]);

		Root.Instance.UserInfo.SetNationSkillLevelByIndex(
			selectedSkillLevelIndex,
			Root.Instance.UserInfo.GetNationSkillLevelByIndex(selectedSkillLevelIndex)+1);
		
		// The redraw comes before the effect so the frame already shows its new state.
		RefreshSkillInfo();
		
		GameObject effectPos = GetControlGameObject("Enchant", skillFrames[selectedSkillLevelIndex].gameObject);
		effectPos.SetActive(true);
		
		OnSpawnUIEffect(effectPos.transform.position, "Eff_SkillUp");

		// The broadcast does not require a listener for the top menu.
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);

		Root.Instance.UserInfo.RefreshOpenContentsByUserLevelFlag();
	}

	void OnNetworkCallback_EnchantNationSkill(System.Collections.Hashtable data)
	{
		// Here slot and level come from the reply's skillNo and level, while the effect still uses
		// selectedSkillLevelIndex.
		Root.Instance.UserInfo.SetGold( (int)((long)data["gold"]) );

		Root.Instance.UserInfo.SetNationSkillLevelByIndex(
			(int)((long)data["skillNo"]),
			(int)((long)data["level"]));

		RefreshSkillInfo();
		
		GameObject effectPos = GetControlGameObject("Enchant", skillFrames[selectedSkillLevelIndex].gameObject);
		effectPos.SetActive(true);
		
		OnSpawnUIEffect(effectPos.transform.position, "Eff_SkillUp");

		
		Messenger.Broadcast("OnRefreshTopMenu", MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
