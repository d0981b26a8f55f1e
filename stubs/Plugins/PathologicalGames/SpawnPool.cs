// Stand-in for the PathologicalGames spawn pool: spawned instances live under the pool and are reused after despawn.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		List<Transform> despawned = new List<Transform>();

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, prefab.position, prefab.rotation);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform inst = despawned.Find(t => t != null && prefabOf[t] == prefab);
			if (inst != null)
			{
				despawned.Remove(inst);
			}
			else
			{
				inst = ((GameObject)Instantiate(prefab.gameObject)).transform;
				inst.parent = transform;
				prefabOf[inst] = prefab;
			}
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			if (!prefabOf.ContainsKey(instance))
			{
				Debug.LogWarning("SpawnPool " + name + ": " + instance.name + " was not spawned here");
				return;
			}
			instance.gameObject.SetActive(false);
			if (!despawned.Contains(instance))
			{
				despawned.Add(instance);
			}
		}
	}
}
