/// <summary>
/// Localized text entry returning the KOR and TWN columns as strings.
/// </summary>
public class DataLocalization : DataTable<DataLocalization>
{
	public string GetKOR() { return S("KOR"); }
	public string GetTWN() { return S("TWN"); }
}
