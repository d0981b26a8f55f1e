/// <summary>
/// Gacha entry exposing only its DESC and ICON columns as strings.
/// </summary>
public class DataGacha : DataTable<DataGacha>
{
	public string GetDESC() { return S("DESC"); }
	public string GetICON() { return S("ICON"); }
}
