/*
 * Tracks spawn state from PoolManager's spawn messages; a positive m_fDestroyTime schedules a
 * timed EffectPool despawn on every spawn.
 */
using UnityEngine;
using PathologicalGames;

public class PoolItem : MonoBehaviour
{
	public float m_fDestroyTime;
	public bool Spawned
	{
		get;
		set;
	}

	void OnSpawned()
	{
		this.Spawned = true;

		if(m_fDestroyTime > 0)
		{
			EffectPool.Destroy(gameObject, m_fDestroyTime);
		}
	}

	protected virtual void OnDespawned()
	{
		this.Spawned = false;

		if (animation != null)
		{
			animation.Stop();
		}
	}
}
