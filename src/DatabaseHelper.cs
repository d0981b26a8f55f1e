using System;
using System.IO;

/// <summary>
/// Fills every Data* table from the one data file: a line "version&lt;TAB&gt;N", then per table a
/// line "#TableName", a header of column names and one row a line, all tab-separated; a blank line
/// ends a table and lines starting with "//" are comments.
/// </summary>
public static class DatabaseHelper
{
	public static int dataVersion;
	public static Func<string, string> OnLocalization;
	public static Func<uint, bool> OnCheckAvailableState;
	public static event Action OnUnload;

	public static void LoadDatabase(StreamReader reader)
	{
		string[] version = (reader.ReadLine() ?? string.Empty).Split('\t');
		if(version.Length != 2 || version[0] != "version")
		{
			throw new FormatException("The data file does not start with its version line");
		}
		dataVersion = int.Parse(version[1]);

		Type table = null;
		string[] header = null;
		string line;
		while((line = reader.ReadLine()) != null)
		{
			if(line.StartsWith("//"))
			{
				continue;
			}
			if(line.Length == 0)
			{
				table = null;
				header = null;
			}
			else if(table == null)
			{
				table = line[0] == '#' ? typeof(DatabaseHelper).Assembly.GetType(line.Substring(1)) : null;
				if(table == null || !typeof(DataRow).IsAssignableFrom(table))
				{
					throw new FormatException("Unknown table: " + line);
				}
			}
			else if(header == null)
			{
				header = line.Split('\t');
			}
			else
			{
				string[] values = line.Split('\t');
				DataRow row = (DataRow)Activator.CreateInstance(table);
				for(int i = 0; i < header.Length && i < values.Length; i++)
				{
					row.cells[header[i]] = values[i];
				}
				row.Add();
			}
		}
	}

	public static void UnloadDatabase()
	{
		if(OnUnload != null)
		{
			OnUnload();
		}
		dataVersion = 0;
	}
}
