/*
 * Party skill group: an apply count, ACTOR_ID_GROUP as one unparsed string, and a single DataSkill
 * entry.
 */
using System.Collections.Generic;

public class DataPartySkillGroup : DataTable<DataPartySkillGroup>
{
	public static Dictionary<uint, DataPartySkillGroup> GetDicDataPartySkillGroup() { return dic; }

	public int GetAPPLY_COUNT() { return I("APPLY_COUNT"); }
	public string GetACTOR_ID_GROUP() { return S("ACTOR_ID_GROUP"); }
	public DataSkill GetSKILL_ID() { return R<DataSkill>("SKILL_ID"); }
}
