using UnityEngine;

/// <summary>
/// Random draws.
/// </summary>
public static class MathHelper
{
	public static bool RandomBoolean()
	{
		return Random.Range(0, 2) == 1;
	}

	/// <summary>
	/// True with a chance of rate out of max, e.g. (30, 100) is true three times in ten.
	/// </summary>
	public static bool IsPercentChanceByFloat(float rate, float max)
	{
		return Random.Range(0f, max) < rate;
	}

	public static void Shuffle(int[] values)
	{
		for (int i = values.Length - 1; i > 0; --i)
		{
			int j = Random.Range(0, i + 1);
			int temp = values[i];
			values[i] = values[j];
			values[j] = temp;
		}
	}
}
