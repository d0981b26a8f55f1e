/// <summary>
/// Skill entry getters, all read by column name through DataTable helpers: text and icon strings, a
/// VALUE_DESC per index, float duration and cooldown columns each paired with a LEVELVALUE column,
/// and DataMaterialGroup links, one per index plus one common group.
/// </summary>
public class DataSkill : DataTable<DataSkill>
{
	public string GetNAME() { return S("NAME"); }
	public string GetDESC() { return S("DESC"); }
	public string GetICON() { return S("ICON"); }
	public string GetUI_EFFECT() { return S("UI_EFFECT"); }
	public string GetVALUE_DESC(int index) { return At("VALUE_DESC", index); }
	public float GetDURATION_TIME() { return F("DURATION_TIME"); }
	public float GetDURATION_TIME_LEVELVALUE() { return F("DURATION_TIME_LEVELVALUE"); }
	public float GetOCCUR_COOLTIME() { return F("OCCUR_COOLTIME"); }
	public float GetOCCUR_COOLTIME_LEVELVALUE() { return F("OCCUR_COOLTIME_LEVELVALUE"); }
	public DataMaterialGroup GetLVUP_MATERIAL_GROUP_ID(int index) { return R<DataMaterialGroup>("LVUP_MATERIAL_GROUP_ID", index); }
	public DataMaterialGroup GetLVUP_COMMON_MATERIAL_GROUP_ID() { return R<DataMaterialGroup>("LVUP_COMMON_MATERIAL_GROUP_ID"); }
}
