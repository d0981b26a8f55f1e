using System;

/// <summary>
/// Enum helpers.
/// </summary>
public static class EnumHelper
{
	/// <summary>
	/// The member of enumType named name, or the one named defaultName when there is none.
	/// </summary>
	public static object EnumValue(Type enumType, string name, string defaultName)
	{
		if (Enum.IsDefined(enumType, name))
			return Enum.Parse(enumType, name);

		return Enum.Parse(enumType, defaultName);
	}
}
