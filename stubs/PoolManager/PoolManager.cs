// Stand-in for PoolManager's PoolManager and its Pools table (PathologicalGames): the spawn pools of the scene by name.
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
		readonly Dictionary<string, SpawnPool> m_Pools = new Dictionary<string, SpawnPool>();

		// Pools destroyed with their scene (or a world reset) drop out; a pool renamed after its Awake is found by a search.
		public bool TryGetValue(string poolName, out SpawnPool pool)
		{
			if (m_Pools.TryGetValue(poolName, out pool) && pool != null)
				return true;
			m_Pools.Remove(poolName);
			foreach (SpawnPool p in Object.FindObjectsOfType<SpawnPool>())
				if (p.poolName == poolName)
				{
					pool = m_Pools[poolName] = p;
					return true;
				}
			pool = null;
			return false;
		}

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!TryGetValue(poolName, out pool))
					throw new KeyNotFoundException("No SpawnPool named " + poolName);
				return pool;
			}
		}

		public SpawnPool Create(string poolName)
		{
			SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
			pool.poolName = poolName;
			m_Pools[poolName] = pool;
			return pool;
		}

		internal void Add(SpawnPool pool)
		{
			m_Pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool found;
			if (m_Pools.TryGetValue(pool.poolName, out found) && ReferenceEquals(found, pool))
				m_Pools.Remove(pool.poolName);
		}
	}
}
