using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A built-in ally: a character the game lends, played alone on the ally's side.
/// </summary>
public class ExosAlly : AllyInfo
{
	/// <summary>
	/// One for each character id of the extra infos' etc.exosAllyCharacterIDs.
	/// </summary>
	public static List<KeyValuePair<uint, AllyInfo>> ExosAllies
	{
		get
		{
			List<KeyValuePair<uint, AllyInfo>> list = new List<KeyValuePair<uint, AllyInfo>>();
			ArrayList ids = NetworkManager.Instance.ServerProperty.GameExtraInfos<ArrayList>("etc", "exosAllyCharacterIDs");
			if (ids != null)
			{
				foreach (object id in ids)
				{
					ExosAlly ally = new ExosAlly(uint.Parse(id.ToString()));
					list.Add(new KeyValuePair<uint, AllyInfo>(ally.Key, ally));
				}
			}
			return list;
		}
	}

	public ExosAlly(uint characterID)
	{
		Key = characterID;
		AllyInfoType = AllyType.EXOS;
		deck.GetCharInfos()[0] = new CharInfo(0, characterID);
		Nickname = deck.GetCharInfo(0).Name;
		LoginTime = TimeHelper.GetServerCurrentTime();
		GameDataManager.Instance.exosAllyPlayTimes.TryGetValue(characterID, out LastWithPlayTime);
	}

	public override bool isExosAlly
	{
		get { return true; }
	}
}
