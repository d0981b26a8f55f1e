/*
 * Shows details for one nation in the character info window. While the window is enabled, it
 * listens for "OnSelectCharacterInfo", which UISelectCharacter broadcasts after a nation is
 * clicked. The handler fills the emblem, nation label, and character name and description. It also
 * fills the portrait, the default character frames, and skill frames taken from the last upgrade
 * of the nation's first actor. Back closes the window and broadcasts the cancel message that
 * UISelectCharacter uses to reset its buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tip;

public class UICharacterInfo : UIManager
{
	private const int MAX_DEFCHARACTER_COUNT = 3;

	public UICharacterFrameMid[] charFrame;
	public UISprite spriteEmblem;
	public UILabel labelCharacterName;
	public UILabel labelCharacterDesc;
	public UILabel labelNation;
	public UISkillFrame[] SkillInfo;
	public ENation nation = ENation.None;
	public XSUIState portrait;
	public XSUIState activeState;

	protected bool isBuyNation = false;

	public object Dictionary{ get; set; }

	void Awake()
	{
		base.Awake();
	}

	void OnEnable()
	{
		// Registration is paired with removal in OnDisable, so only an enabled window reacts; a
		// broadcast must come after the window is shown.
		Messenger<ENation>.AddListener("OnSelectCharacterInfo", OnSelectCharacterInfo);
		
		activeState.SetActive("Active");
	}

	void OnDisable()
	{
		Messenger<ENation>.RemoveListener("OnSelectCharacterInfo", OnSelectCharacterInfo);
	}

	#region Event	
	void OnSelectCharacterInfo(ENation nation)
	{
		// The enum name doubles as the sprite name, localization key and portrait state name, so
		// assets must be named after ENation members.
		spriteEmblem.spriteName = nation.ToString();
		spriteEmblem.MakePixelPerfect();
		labelNation.text = Localization.instance.Get(nation.ToString());
     
		// Nations without a case, such as None, leave the previous name and description in place.
		switch(nation)
		{
        case ENation.SaintWest:
            labelCharacterName.text = Localization.instance.Get("UI_LABEL_RACHEL");
            labelCharacterDesc.text = Localization.instance.Get("UI_LABEL_RACHEL_DESC");
            break;
        case ENation.Green:
            labelCharacterName.text = Localization.instance.Get("UI_LABEL_BATHORY");
            labelCharacterDesc.text = Localization.instance.Get("UI_LABEL_BATHORY_DESC");
            break;
        case ENation.Estoris:
            labelCharacterName.text = Localization.instance.Get("UI_LABEL_XIAKAN");
            labelCharacterDesc.text = Localization.instance.Get("UI_LABEL_XIAKAN_DESC");
            break;
        case ENation.Wasted:
            labelCharacterName.text = Localization.instance.Get("UI_LABEL_BARAKA");
            labelCharacterDesc.text = Localization.instance.Get("UI_LABEL_BARAKA_DESC");
            break;
        case ENation.Marinos:
            labelCharacterName.text = Localization.instance.Get("UI_LABEL_RERA");
            labelCharacterDesc.text = Localization.instance.Get("UI_LABEL_RERA_DESC");
            break;
		}

		portrait.SetActive(nation.ToString());
        
        this.nation = nation;

		// The table key is the upper-cased enum name, for example SaintWest becomes "SAINTWEST";
		// the lookup result is used without a null check.
		DataNation dNation = DataNation.GetByEnumID(nation.ToString().ToUpper());
		// The frame count follows the nation's actor count, so charFrame must have at least that
		// many entries.
		for (int i = 0; i < dNation.GetACTOR_IDCount(); i++)
		{
			charFrame[i].SetCharacterID((int)GameHelper.GetDefaultCharacterIDByNation((int)nation, i));
		}

		DataActor mainCharacter = GetMainCharacterByNation(dNation);
		for (int i = 0; i < SkillInfo.Length; i++)
		{
			// Skills come from the fully upgraded main character, filling one skill ID per frame
			// in SkillInfo.
			SkillInfo[i].Set(mainCharacter.GetSKILL_ID(i).GetID(),null,UISkillFrame.ECurrentState.Normal, true);
		}
	}

	/// <summary>
	/// Follows the upgrade chain to its end: for A upgrading to B and B to C, it returns C; it
	/// returns null when the nation has no first actor.
	/// </summary>
	DataActor GetMainCharacterByNation(DataNation nation)
	{
		DataActor actor = nation.GetACTOR_ID (0);
		if (actor != null) {
			while(actor.GetUPGRADE_CHAR_ID() != null)
			{
				actor = actor.GetUPGRADE_CHAR_ID();
			}

			return actor;
		}


		return null;
	}

	void OnPressSkillFrame(GameObject go)
	{
	
		UISkillFrame UIFrame = go.GetComponent<UISkillFrame> ();
		// Sends the pressed skill's ID with no character info; releasing the press broadcasts the
		// hide message.
		Messenger<uint, CharInfo>.Broadcast ("OnShowSkillDetailInfo", UIFrame.id, null, MessengerMode.DONT_REQUIRE_LISTENER);
		
	}

	void OnReleaseSkillFrame(GameObject go)
	{
		Messenger.Broadcast("OnHideSkillDetailInfo");
	}

	#region Click
	void OnClickBack(GameObject go)
	{
		// The cancel broadcast lets UISelectCharacter clear its nation highlight and selection.
		gameObject.SetActive(false);
		Messenger.Broadcast("OnClickSelectNationCancle");
	}

	void OnClickSelectCharacter(GameObject go)
	{
		// Only users who are not logged in get the nickname window; for logged-in users this click
		// does nothing.
		if (!Root.Instance.isLoginUser) {
			UIWindowManager.Instance.OnShowUIWindow("CreateNickname", true);
		}
	}
	#endregion
	#endregion
}
