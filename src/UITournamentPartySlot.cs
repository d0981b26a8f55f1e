/*
 * Shows one tournament party in five character frames and its total attack power, hiding
 * characters behind a "Blind" overlay when isBlind is set.
 */
using UnityEngine;

public class UITournamentPartySlot : MonoBehaviour 
{
	public UICharacterFrameLow[] uiCharacterFrame;
	public GameObject goInfo;
	public UILabel labelAttackPowerValue;

	[HideInInspector]
	public CharInfo[] charInfo = new CharInfo[5];

	[HideInInspector]
	public uint PartyUserKey
	{
		get;
		set;
	}

	public void Show(TournamentInfo.PartyInfo info, bool isBlind = false, int attackPower = 0) 
	{		
		goInfo.SetActive(true);

		// An attackPower of 0 means the powers are summed from the characters, for example 100 and
		// 250 give 350; any other value is shown unchanged.
		bool sumAttackPower = (attackPower == 0);

		for (int i = 0; i < 5; ++i)
		{
			Transform blind = GameObjectHelper.Search( uiCharacterFrame[i].transform, "Blind");

			if (info != null) 
			{			
				if(info.charInfos[i] == null || info.charInfos[i].ID <= 0)
				{
					if(blind != null) {
						blind.gameObject.SetActive(false);
					
						if(isBlind)
						{							
							blind.gameObject.SetActive(true);
						}
					}

					uiCharacterFrame[i].Reset();
					// This "0" is overwritten by the final label update below.
					labelAttackPowerValue.text ="0";
				}
				else
				{			
					if(isBlind)
					{
						uiCharacterFrame[i].Reset();
						if(blind != null) blind.gameObject.SetActive(true);
					}
					else
					{
						uiCharacterFrame[i].Setup( info.charInfos[i].ID, info.charInfos[i].Level, info.charInfos[i].LvEnchant, info.charInfos[i].ultimate );
						if(blind != null) blind.gameObject.SetActive(false);
					}
					
					if(sumAttackPower){
						attackPower += info.charInfos[i].GetAttackPower();
					}
				}
				
				// Empty slots are copied too; with null info nothing here changes.
				charInfo[i] = info.charInfos[i];
			}
		}
		
		if(!isBlind)
		{
			labelAttackPowerValue.text = attackPower.ToString() ;
		}
		else
		{
			// Blind parties show "?" instead of attack power.
			labelAttackPowerValue.text = "?";
		}
	}
}
