// Stand-in for the game's servers: the game data file (version line, then #Table blocks of tab-separated rows).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace GameServer
{
	public class GameData
	{
		public readonly byte[] bytes;
		public readonly int version;
		readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

		public GameData(string path)
		{
			bytes = File.ReadAllBytes(path);
			List<Dictionary<string, string>> rows = null;
			string[] header = null;
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.StartsWith("//"))
				{
					continue;
				}
				string[] cells = line.Split('\t');
				if (line.StartsWith("version\t"))
				{
					version = int.Parse(cells[1]);
				}
				else if (line.StartsWith("#"))
				{
					tables[line.Substring(1).Trim()] = rows = new List<Dictionary<string, string>>();
					header = null;
				}
				else if (line.Trim().Length == 0)
				{
					rows = null;
				}
				else if (rows != null && header == null)
				{
					header = cells;
				}
				else if (rows != null)
				{
					Dictionary<string, string> row = new Dictionary<string, string>();
					for (int i = 0; i < header.Length && i < cells.Length; i++)
					{
						row[header[i]] = cells[i];
					}
					rows.Add(row);
				}
			}
		}

		public static string Md5(byte[] file)
		{
			return Convert.ToHexStringLower(MD5.HashData(file));
		}

		public List<Dictionary<string, string>> Rows(string table)
		{
			List<Dictionary<string, string>> rows;
			return tables.TryGetValue(table, out rows) ? rows : new List<Dictionary<string, string>>();
		}

		/// <summary>The row of that table whose ID (or EnumID) is the given value, or null.</summary>
		public Dictionary<string, string> Row(string table, object id)
		{
			string key = id.ToString();
			return Rows(table).FirstOrDefault(r => r["ID"] == key || (r.ContainsKey("EnumID") && r["EnumID"] == key));
		}
	}

	public static class RowExtensions
	{
		public static string S(this Dictionary<string, string> row, string column)
		{
			string value;
			return row != null && row.TryGetValue(column, out value) ? value : string.Empty;
		}

		public static long L(this Dictionary<string, string> row, string column)
		{
			long value;
			return long.TryParse(row.S(column), out value) ? value : 0;
		}

		public static string[] List(this Dictionary<string, string> row, string column, char separator = ',')
		{
			string value = row.S(column);
			return value.Length == 0 ? new string[0] : value.Split(separator);
		}
	}
}
