/// <summary>
/// Monster group: a count and indexed DataActor entries from MONSTER_ID.
/// </summary>
public class DataMonsterGroup : DataTable<DataMonsterGroup>
{
	public int GetMONSTER_IDCount() { return L("MONSTER_ID").Length; }
	public DataActor GetMONSTER_ID(int index) { return R<DataActor>("MONSTER_ID", index); }
}
