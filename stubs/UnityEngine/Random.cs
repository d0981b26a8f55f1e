// Stand-in for UnityEngine.Random.
namespace UnityEngine
{
	public sealed class Random
	{
		static readonly System.Random s_Random = new System.Random();

		public static int Range(int min, int max)
		{
			return min < max ? s_Random.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (float)s_Random.NextDouble() * (max - min);
		}
	}
}
