using System.Collections.Generic;

/// <summary>
/// The rows of one table by ID, with the lookups every table shares. GetDicData* hands out the
/// live dictionary, so rows removed from it are gone for every lookup.
/// </summary>
public class DataTable<T> : DataRow where T : DataTable<T>, new()
{
	protected static Dictionary<uint, T> dic = new Dictionary<uint, T>();
	static Dictionary<string, uint> enumIDs = new Dictionary<string, uint>();

	static DataTable()
	{
		DatabaseHelper.OnUnload += () => { dic.Clear(); enumIDs.Clear(); };
	}

	public override void Add()
	{
		dic[GetID()] = (T)this;
		string enumID = S("EnumID");
		if(enumID != null)
		{
			enumIDs[enumID] = GetID();
		}
	}

	public string GetEnumID()
	{
		return S("EnumID");
	}

	public static T GetByID(uint id)
	{
		T row;
		dic.TryGetValue(id, out row);
		return row;
	}

	public static T GetByEnumID(string enumID)
	{
		return GetByID(GetIDByEnumID(enumID));
	}

	public static uint GetIDByEnumID(string enumID)
	{
		uint id;
		enumIDs.TryGetValue(enumID ?? string.Empty, out id);
		return id;
	}

	public static string GetEnumIDByID(uint id)
	{
		T row = GetByID(id);
		return row == null ? null : row.GetEnumID();
	}
}
