using System.Collections;

/// <summary>
/// A party of five slots; an empty slot holds null.
/// </summary>
public class DeckInfo
{
	public uint Key;
	CharInfo[] charInfos = new CharInfo[5];

	public DeckInfo(uint key)
	{
		Key = key;
	}

	public CharInfo[] GetCharInfos()
	{
		return charInfos;
	}

	public CharInfo GetCharInfo(int slot)
	{
		return slot >= 0 && slot < charInfos.Length ? charInfos[slot] : null;
	}

	public int GetCharInfoCount()
	{
		return System.Array.FindAll(charInfos, c => c != null).Length;
	}

	/// <summary>
	/// The slots as "k0,k1,k2,k3,k4" with 0 for an empty one, as DeckService takes them.
	/// </summary>
	public string GetDeckCharacterKeys()
	{
		return string.Join(",", System.Array.ConvertAll(charInfos, c => c == null ? "0" : c.Key.ToString()));
	}

	/// <summary>
	/// Refreshes the deck's characters from CharacterService.getCharactersSimpleInfo's rows.
	/// </summary>
	public void SetCharactersSimpleInfo(Hashtable result)
	{
		foreach (Hashtable row in (ArrayList)result["characters"])
		{
			uint key = uint.Parse(row["characterKey"].ToString());
			CharInfo charInfo = System.Array.Find(charInfos, c => c != null && c.Key == key);
			if (charInfo != null)
			{
				GameHelper.SetCharInfoByHashtable(charInfo, row);
			}
		}
	}

	/// <summary>
	/// The skill of the first party skill group with APPLY_COUNT of its actors in the deck, or 0.
	/// </summary>
	public uint PartySkillID
	{
		get
		{
			foreach (DataPartySkillGroup data in DataPartySkillGroup.GetDicDataPartySkillGroup().Values)
			{
				string[] actors = data.GetACTOR_ID_GROUP().Split(';');
				if (System.Array.FindAll(charInfos, c => c != null && GameHelper.IsExistActorInEnumStringArray(actors, c.ID)).Length >= data.GetAPPLY_COUNT())
				{
					return data.GetSKILL_ID().GetID();
				}
			}
			return 0;
		}
	}

	public int GetAttackPower()
	{
		int attackPower = 0;
		foreach (CharInfo charInfo in charInfos)
		{
			if (charInfo != null)
			{
				attackPower += charInfo.GetAttackPower();
			}
		}
		return attackPower;
	}
}
