/// <summary>
/// Nation entry listing actors by index with a count; SKILL_ID is indexed without one.
/// </summary>
public class DataNation : DataTable<DataNation>
{
	public int GetACTOR_IDCount() { return L("ACTOR_ID").Length; }
	public DataActor GetACTOR_ID(int index) { return R<DataActor>("ACTOR_ID", index); }
	public DataSkill GetSKILL_ID(int index) { return R<DataSkill>("SKILL_ID", index); }
}
