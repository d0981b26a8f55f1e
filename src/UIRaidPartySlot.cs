/*
 * Drives one party slot in the raid and tournament UI, which shows an invite-pending panel
 * (goWaiting), a filled member panel (goInfo), or neither. The three Show overloads fill the
 * character frames from party data and turn goInfo on. ShowInvite turns goWaiting on and records
 * the invited user's key and nickname. Hide and HideInvite turn these back off, and IsInviting,
 * IsExistUser and IsEmpty read the same active flags. Callers should change the slot only through
 * these methods so the queries stay accurate.
 */
using UnityEngine;

public class UIRaidPartySlot : MonoBehaviour
{
	public UILabel					labelNickName;
	public UICharacterFrameLow[]	uiCharacterFrame;
	public GameObject				goWaiting;
	public GameObject				goInfo;

	public UILabel watingTitle;

	[HideInInspector]
	public uint					PartyUserKey { get; set; }

	/// <summary>
	/// Last character data shown at each frame index. The tournament and single-raid Show overloads
	/// write it; the UIRaid overload does not.
	/// </summary>
	public CharInfo[]			charInfo = new CharInfo[5];


	/// <summary>
	/// Every activation starts with no pending invite and with the nickname and key cleared.
	/// </summary>
	void OnEnable()
	{
		HideInvite();
	}


	public void ClearInfo()
	{
		if(labelNickName != null)
		{
			labelNickName.text = string.Empty;
		}

		// Zero is the "no user" key that Hide and HideInvite leave behind.
		PartyUserKey = 0;
	}


	public void Reset()
	{
		// Requires at least five entries in uiCharacterFrame; null entries are skipped.
		for(int i=0; i<5; ++i)
		{
			if( uiCharacterFrame[i] != null )
			{
				uiCharacterFrame[i].Reset();
			}
		}
	}


	public void Show(TournamentInfo.PartyInfo info)
	{
		goInfo.SetActive(true);

		for(int i=0; i<5; ++i)
		{
			// A null info still turns goInfo on and hides the nickname, but leaves every frame
			// untouched.
			if(info == null) continue;

			if(info.charInfos[i] == null)
			{
				uiCharacterFrame[i].Reset();
			}
			else if( charInfo[i] == null )	// 최초에만했다면
			{
				uiCharacterFrame[i].Setup(info.charInfos[i].ID, info.charInfos[i].Level, info.charInfos[i].LvEnchant, info.charInfos[i].ultimate, null, false);
			}
			else
			{
				uiCharacterFrame[i].Setup(info.charInfos[i].ID, info.charInfos[i].Level, info.charInfos[i].LvEnchant, info.charInfos[i].ultimate, null, false);
			}

			charInfo[i] = info.charInfos[i];			
		}

		if(labelNickName != null)
		{
			labelNickName.gameObject.SetActive(false);
		}

		HideInvite();
	}

	public void Show(UISingleRaid.RaidPartyInfo info)
	{
		goInfo.SetActive(true);

		// Only four frames are filled here, so the fifth frame and charInfo[4] keep what they held
		// before.
		for(int i=0; i<4; ++i)
		{
			if(info.charInfos[i] == null)
			{
				uiCharacterFrame[i].Reset();
			}
			else if( charInfo[i] == null )	// 최초에만했다면
			{
				uiCharacterFrame[i].Setup(info.charInfos[i].ID, info.charInfos[i].Level, info.charInfos[i].LvEnchant, info.charInfos[i].ultimate, null, false);
			}
			else
			{
				uiCharacterFrame[i].Setup(info.charInfos[i].ID, info.charInfos[i].Level, info.charInfos[i].LvEnchant, info.charInfos[i].ultimate, null, false);
			}

			charInfo[i] = info.charInfos[i];			
		}

		if(labelNickName != null)
		{
			labelNickName.gameObject.SetActive(false);
		}

		HideInvite();
	}

	public void Show(UIRaid.RaidPartyInfo info)
	{
		// Runs first because HideInvite's ClearInfo would otherwise wipe the nickname and key set
		// below.
		HideInvite();

		goInfo.SetActive(true);
	
		for(int i=0; i<5; ++i)
		{
			if(info.charInfos[i] == null)
			{
				uiCharacterFrame[i].Reset();
				continue;
			}

			uiCharacterFrame[i].Setup(info.charInfos[i].ID, info.charInfos[i].Level, info.charInfos[i].LvEnchant, info.charInfos[i].ultimate, null, false);
		}

		if(labelNickName != null)
		{
			labelNickName.text = info.nickName;			
		}

		PartyUserKey = (uint)info.userKey;
	}


	public void Hide()
	{
		// A pending invite keeps its nickname and key; only a slot with no invite clears them
		// before the member panel is hidden.
		if(!IsInviting())
		{
			ClearInfo();	
		}

		goInfo.SetActive(false);
	}


	public void ShowInvite(uint userKey, string nickName)
	{
		if(goWaiting != null)
		{
			goWaiting.SetActive(true);
		}

		if(labelNickName != null)
		{
			labelNickName.text = nickName;
		}

		PartyUserKey = userKey;

		watingTitle.text = string.Format(Localization.Localize("UI_LABEL_INVITING"), nickName);
	}


	public void HideInvite()
	{
		ClearInfo();

		if(goWaiting != null)
		{
			goWaiting.SetActive(false);
		}
	}



	public bool IsInviting()
	{
		return goWaiting.activeSelf;
	}

	public bool IsExistUser()
	{
		return goInfo.activeSelf;
	}

	public bool IsEmpty()
	{
		// Empty means neither an invite nor a member is shown.
		return !IsInviting() && !IsExistUser();
	}
}
