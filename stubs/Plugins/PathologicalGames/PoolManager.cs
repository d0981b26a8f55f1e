// Stand-in for the PathologicalGames pool manager: the pools by name, each made on first use.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!pools.TryGetValue(poolName, out pool) || pool == null)
				{
					GameObject go = new GameObject(poolName);
					Object.DontDestroyOnLoad(go);
					pool = go.AddComponent<SpawnPool>();
					pools[poolName] = pool;
				}
				return pool;
			}
		}
	}
}
