using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One row of a data table: its cells by column name, read through typed readers. An empty cell
/// reads as null, 0 or false. A list cell is comma-separated (REWARD_VALUE lists use ';', since
/// each of their items may be "id,count").
/// </summary>
public abstract class DataRow
{
	public Dictionary<string, string> cells = new Dictionary<string, string>();

	public uint GetID()
	{
		return U("ID");
	}

	public abstract void Add();

	protected string S(string column)
	{
		string value;
		return cells.TryGetValue(column, out value) && value.Length > 0 ? value : null;
	}

	protected int I(string column)
	{
		string value = S(column);
		return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
	}

	protected uint U(string column)
	{
		string value = S(column);
		return value == null ? 0 : uint.Parse(value, CultureInfo.InvariantCulture);
	}

	protected float F(string column)
	{
		string value = S(column);
		return value == null ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
	}

	protected bool B(string column)
	{
		string value = S(column);
		return value == "1" || value == "true" || value == "TRUE";
	}

	protected string[] L(string column, char separator = ',')
	{
		string value = S(column);
		return value == null ? new string[0] : value.Split(separator);
	}

	protected string At(string column, int index, char separator = ',')
	{
		string[] values = L(column, separator);
		return index >= 0 && index < values.Length ? values[index] : null;
	}

	protected int I(string column, int index)
	{
		string value = At(column, index);
		return value == null ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
	}

	protected uint U(string column, int index)
	{
		string value = At(column, index);
		return value == null ? 0 : uint.Parse(value, CultureInfo.InvariantCulture);
	}

	protected T R<T>(string column) where T : DataTable<T>, new()
	{
		return DataTable<T>.GetByID(U(column));
	}

	protected T R<T>(string column, int index) where T : DataTable<T>, new()
	{
		return DataTable<T>.GetByID(U(column, index));
	}
}
