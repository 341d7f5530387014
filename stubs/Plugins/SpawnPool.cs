// Stand-in for PathologicalGames PoolManager's SpawnPool: reuses despawned instances of a prefab.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		// Name in PoolManager.Pools; from the object's name without "Pool" when blank.
		public string poolName = "";
		public bool Initialise;

		List<Transform> m_Spawned = new List<Transform>();
		Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();
		List<Transform> m_Despawned = new List<Transform>();

		void Awake()
		{
			if (poolName == "") poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
			PoolManager.Pools[poolName] = this;
			Initialise = true;
		}

		void OnDestroy()
		{
			SpawnPool pool;
			if (PoolManager.Pools.TryGetValue(poolName, out pool) && pool == this) PoolManager.Pools.Remove(poolName);
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, prefab.position, prefab.rotation);
		}

		// A despawned instance of the prefab when there is one, else a new one; it gets "OnSpawned".
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform inst = null;
			foreach (Transform t in m_Despawned)
			{
				if (t != null && m_PrefabOf[t] == prefab)
				{
					inst = t;
					break;
				}
			}
			m_Despawned.RemoveAll(t => t == null || t == inst);
			if (inst == null)
			{
				inst = ((GameObject)Object.Instantiate(prefab.gameObject, pos, rot)).transform;
				inst.gameObject.name = prefab.name + (m_PrefabOf.Count + 1).ToString("000");
				m_PrefabOf[inst] = prefab;
			}
			inst.parent = transform;
			inst.position = pos;
			inst.rotation = rot;
			m_Spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		// False when the instance is not spawned from this pool; else it gets "OnDespawned" and is put away inactive.
		public bool Despawn(Transform instance)
		{
			if (!m_Spawned.Remove(instance)) return false;
			m_Despawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
			instance.parent = transform;
			instance.gameObject.SetActive(false);
			return true;
		}

		public void Despawn(Transform instance, float seconds)
		{
			if (seconds <= 0f) Despawn(instance);
			else StartCoroutine(DespawnAfter(instance, seconds));
		}

		IEnumerator DespawnAfter(Transform instance, float seconds)
		{
			GameObject go = instance.gameObject;
			while (seconds > 0f)
			{
				yield return null;
				if (go == null || !go.activeInHierarchy) yield break;
				seconds -= Time.deltaTime;
			}
			Despawn(instance);
		}

		// Despawns every instance out of the pool.
		public void ClearAll()
		{
			foreach (Transform t in m_Spawned.ToArray())
			{
				if (t != null) Despawn(t);
				else m_Spawned.Remove(t);
			}
		}
	}
}
