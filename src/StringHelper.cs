/// <summary>
/// String helpers.
/// </summary>
public static class StringHelper
{
	/// <summary>
	/// "btnMission" gives "BtnMission".
	/// </summary>
	public static string UpperStartString(string text)
	{
		if (string.IsNullOrEmpty(text))
			return text;

		return char.ToUpper(text[0]) + text.Substring(1);
	}
}
