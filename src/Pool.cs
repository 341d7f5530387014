/*
 * Wraps PathologicalGames PoolManager so callers spawn and despawn by PoolType, whose enum name
 * selects the pool; for example, PoolType.Effect uses the pool named "Effect". Before a despawn or
 * destroy, nested PoolItem objects are unparented and returned to their own pool. The overloads
 * without a PoolType skip pooling and call Object.Instantiate directly. EffectPool and ItemPool
 * fix the type, and CharacterPool keeps a queue of pre-spawned, inactive characters for one
 * template at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PathologicalGames;

public class Pool
{
	public enum PoolType
	{
		Character,

		Weapon,

		Effect,

		Item
	}

	public static GameObject Instantiate(PoolType type, GameObject original, Vector3 position, Quaternion rotation)
	{
		Transform t = PoolManager.Pools[type.ToString()].Spawn(original.transform, position, rotation);
		return t.gameObject;
	}

	public static GameObject Instantiate(PoolType type, GameObject original)
	{
		Transform t = PoolManager.Pools[type.ToString()].Spawn(original.transform);
		return t.gameObject;
	}

	/// <summary>
	/// Null objects are skipped; t is passed to Despawn as its delay.
	/// </summary>
	public static void Destroy(PoolType type, GameObject obj, float t = 0)
	{
		if (obj != null)
		{
			DetachOtherPoolItem(obj);
			PoolManager.Pools[type.ToString()].Despawn(obj.transform, t);
		}
	}

	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		return UnityEngine.Object.Instantiate(original, position, rotation) as GameObject;
	}

	public static GameObject Instantiate(GameObject original)
	{
		return UnityEngine.Object.Instantiate(original) as GameObject;
	}

	public static void DetachOtherPoolItem(GameObject obj)
	{
		// The true argument includes inactive children, and the result also holds obj's own
		// PoolItem, which the loop skips.
		PoolItem[] poolItems = obj.GetComponentsInChildren<PoolItem>(true);
		for(int i = poolItems.Length-1;i >= 0; --i)
		{
			PoolItem current = poolItems[i];
			if(current.gameObject != obj)
			{
				// Unparenting first keeps the child from being despawned or destroyed together
				// with obj.
				current.transform.parent = null;
				if(current.Spawned)
				{
					// Tries the Effect pool first and falls back to the Item pool when that
					// Despawn reports failure.
					if(!PoolManager.Pools[PoolType.Effect.ToString()].Despawn(current.transform))
					{
						PoolManager.Pools[PoolType.Item.ToString()].Despawn(current.transform);
					}
				}
			}
		}
	}

	public static void DestroyObject(GameObject obj, float t = 0)
	{
		DetachOtherPoolItem(obj);
		UnityEngine.Object.Destroy(obj, t);
	}

	public static void ClearAll(PoolType type)
	{
		PoolManager.Pools[type.ToString()].ClearAll();
	}
}

public class EffectPool
{
	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		return Pool.Instantiate(Pool.PoolType.Effect, original, position, rotation);
	}

	public static GameObject Instantiate(GameObject original)
	{
		return Pool.Instantiate(Pool.PoolType.Effect, original);
	}

	public static void Destroy(GameObject obj, float t = 0)
	{
		Pool.Destroy(Pool.PoolType.Effect, obj, t);
	}
}

public class WeaponPool : EffectPool
{

}

public class ItemPool
{
	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		return Pool.Instantiate(Pool.PoolType.Item, original, position, rotation);
	}

	public static GameObject Instantiate(GameObject original)
	{
		return Pool.Instantiate(Pool.PoolType.Item, original);
	}

	public static void Destroy(GameObject obj, float t = 0)
	{
		Pool.Destroy(Pool.PoolType.Item, obj, t);
	}
}

public class UIPool : ItemPool
{
	
}

public class DropObjectPool : Pool
{
	
}

public class CharacterPool
{
	private static Queue<GameObject> m_pool = new Queue<GameObject>();
	
	private static int m_poolCount = 4;
    private static GameObject m_template = null;
	/// <summary>
	/// Tops the queue up to count. Example: with 1 queued and count 4, three new inactive copies of
	/// m_template are spawned.
	/// </summary>
	public static void Refill(int count)
	{
		int current = m_pool.Count;
		for (int i = current; i < count; i++)
		{
			GameObject obj = Pool.Instantiate(Pool.PoolType.Character, m_template);
			obj.SetActive(false);
			m_pool.Enqueue(obj);
		}
	}

	public static GameObject Instantiate(GameObject original)
	{
		// Switching templates discards the queued copies of the previous one.
		if (original != m_template)
			Reset();
		// Set before Refill, which spawns copies of m_template.
		m_template = original;
		if (m_pool.Count == 0)
		{
			Refill(m_poolCount);
		}

		GameObject obj = m_pool.Dequeue();
		// Unity's null check also catches a queued object that has since been destroyed.
		if (obj != null)
		{
			obj.SetActive(true);
		}
		return obj;
	}

	public static void Destroy(GameObject obj, float t = 0)
	{
		Pool.Destroy(Pool.PoolType.Character, obj, t);
	}

    public static void Reset()
    {
        m_pool.Clear();
    }
}
