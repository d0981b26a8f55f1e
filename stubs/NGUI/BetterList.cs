// Stands in for NGUI's BetterList: a list whose backing array and count are open to the caller.
public class BetterList<T>
{
	public T[] buffer = new T[0];
	public int size = 0;

	public void Add(T item)
	{
		if (size == buffer.Length) System.Array.Resize(ref buffer, System.Math.Max(8, size * 2));
		buffer[size++] = item;
	}

	public void Clear()
	{
		size = 0;
	}
}
