// Stand-in for the MiniJSON plug-in: JSON text to and from Hashtable, ArrayList, string, long, double, bool and null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public static class MiniJSON
{
	// Returns null when the text is not valid JSON.
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		int index = 0;
		bool success = true;
		object value = ParseValue(json, ref index, ref success);
		SkipWhitespace(json, ref index);
		return success && index == json.Length ? value : null;
	}

	public static string jsonEncode(object json)
	{
		StringBuilder builder = new StringBuilder();
		SerializeValue(json, builder);
		return builder.ToString();
	}

	static void SkipWhitespace(string json, ref int index)
	{
		while (index < json.Length && char.IsWhiteSpace(json[index]))
		{
			index++;
		}
	}

	static object ParseValue(string json, ref int index, ref bool success)
	{
		SkipWhitespace(json, ref index);
		if (index >= json.Length)
		{
			success = false;
			return null;
		}
		char c = json[index];
		if (c == '{')
		{
			return ParseObject(json, ref index, ref success);
		}
		if (c == '[')
		{
			return ParseArray(json, ref index, ref success);
		}
		if (c == '"')
		{
			return ParseString(json, ref index, ref success);
		}
		if (c == '-' || char.IsDigit(c))
		{
			return ParseNumber(json, ref index, ref success);
		}
		foreach (string word in new string[] { "true", "false", "null" })
		{
			if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0)
			{
				index += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		}
		success = false;
		return null;
	}

	static Hashtable ParseObject(string json, ref int index, ref bool success)
	{
		Hashtable table = new Hashtable();
		index++;
		SkipWhitespace(json, ref index);
		if (index < json.Length && json[index] == '}')
		{
			index++;
			return table;
		}
		while (success)
		{
			SkipWhitespace(json, ref index);
			if (index >= json.Length || json[index] != '"')
			{
				break;
			}
			string key = ParseString(json, ref index, ref success);
			SkipWhitespace(json, ref index);
			if (!success || index >= json.Length || json[index++] != ':')
			{
				break;
			}
			table[key] = ParseValue(json, ref index, ref success);
			SkipWhitespace(json, ref index);
			if (!success || index >= json.Length)
			{
				break;
			}
			char c = json[index++];
			if (c == '}')
			{
				return table;
			}
			if (c != ',')
			{
				break;
			}
		}
		success = false;
		return null;
	}

	static ArrayList ParseArray(string json, ref int index, ref bool success)
	{
		ArrayList array = new ArrayList();
		index++;
		SkipWhitespace(json, ref index);
		if (index < json.Length && json[index] == ']')
		{
			index++;
			return array;
		}
		while (success)
		{
			array.Add(ParseValue(json, ref index, ref success));
			SkipWhitespace(json, ref index);
			if (!success || index >= json.Length)
			{
				break;
			}
			char c = json[index++];
			if (c == ']')
			{
				return array;
			}
			if (c != ',')
			{
				break;
			}
		}
		success = false;
		return null;
	}

	static string ParseString(string json, ref int index, ref bool success)
	{
		StringBuilder builder = new StringBuilder();
		index++;
		while (index < json.Length)
		{
			char c = json[index++];
			if (c == '"')
			{
				return builder.ToString();
			}
			if (c != '\\')
			{
				builder.Append(c);
				continue;
			}
			if (index >= json.Length)
			{
				break;
			}
			c = json[index++];
			switch (c)
			{
				case 'b': builder.Append('\b'); break;
				case 'f': builder.Append('\f'); break;
				case 'n': builder.Append('\n'); break;
				case 'r': builder.Append('\r'); break;
				case 't': builder.Append('\t'); break;
				case 'u':
					int code;
					if (index + 4 > json.Length || !int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					{
						success = false;
						return null;
					}
					builder.Append((char)code);
					index += 4;
					break;
				default: builder.Append(c); break;
			}
		}
		success = false;
		return null;
	}

	// Whole numbers come back as long, the others as double.
	static object ParseNumber(string json, ref int index, ref bool success)
	{
		int start = index;
		while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
		{
			index++;
		}
		string text = json.Substring(start, index - start);
		long l;
		if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
		{
			return l;
		}
		double d;
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
		{
			return d;
		}
		success = false;
		return null;
	}

	static void SerializeValue(object value, StringBuilder builder)
	{
		if (value == null)
		{
			builder.Append("null");
		}
		else if (value is string || value is char || value is Enum)
		{
			SerializeString(value.ToString(), builder);
		}
		else if (value is bool)
		{
			builder.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary)
		{
			IDictionary table = (IDictionary)value;
			builder.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in table)
			{
				if (!first)
				{
					builder.Append(',');
				}
				SerializeString(entry.Key.ToString(), builder);
				builder.Append(':');
				SerializeValue(entry.Value, builder);
				first = false;
			}
			builder.Append('}');
		}
		else if (value is IEnumerable)
		{
			builder.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first)
				{
					builder.Append(',');
				}
				SerializeValue(item, builder);
				first = false;
			}
			builder.Append(']');
		}
		else if (value is float || value is double || value is decimal)
		{
			builder.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
		}
		else if (value is IConvertible && Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && Type.GetTypeCode(value.GetType()) <= TypeCode.UInt64)
		{
			builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else
		{
			SerializeString(value.ToString(), builder);
		}
	}

	static void SerializeString(string text, StringBuilder builder)
	{
		builder.Append('"');
		foreach (char c in text)
		{
			switch (c)
			{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						builder.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						builder.Append(c);
					}
					break;
			}
		}
		builder.Append('"');
	}
}
