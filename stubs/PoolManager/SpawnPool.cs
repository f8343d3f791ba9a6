// Stand-in for PoolManager's SpawnPool (PathologicalGames): reuses despawned copies of prefabs instead of instantiating new ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	/// <summary>
	/// No preloading, limits or culling per prefab, unlike PoolManager's SpawnPool.
	/// </summary>
	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public bool dontReparent;

		readonly Dictionary<Transform, Transform> m_PrefabOf = new Dictionary<Transform, Transform>();
		readonly List<Transform> m_Despawned = new List<Transform>();

		// Registered under poolName, or the object's name without a trailing "Pool".
		void Awake()
		{
			// Only a trailing "Pool" is stripped here, whereas PoolManager's SpawnPool removes
			// every "Pool" and "(Clone)" in the name.
			if (string.IsNullOrEmpty(poolName))
				poolName = name.EndsWith("Pool") && name.Length > 4 ? name.Substring(0, name.Length - 4) : name;
			PoolManager.Pools.Add(this);
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			m_Despawned.RemoveAll(t => t == null);
			Transform inst = m_Despawned.Find(t => m_PrefabOf[t] == prefab);
			if (inst != null)
			{
				m_Despawned.Remove(inst);
				inst.position = pos;
				inst.rotation = rot;
			}
			else
			{
				inst = ((GameObject)Object.Instantiate(prefab.gameObject, pos, rot)).transform;
				m_PrefabOf[inst] = prefab;
			}
			if (!dontReparent)
				inst.parent = transform;
			inst.gameObject.SetActive(true);
			inst.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public bool IsSpawned(Transform instance)
		{
			return instance != null && m_PrefabOf.ContainsKey(instance) && !m_Despawned.Contains(instance);
		}

		public void Despawn(Transform instance)
		{
			if (!IsSpawned(instance))
			{
				Debug.LogWarning(string.Format("SpawnPool {0}: {1} was not spawned by this pool", poolName, instance));
				return;
			}
			m_Despawned.Add(instance);
			instance.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			if (!dontReparent)
				instance.parent = transform;
			instance.gameObject.SetActive(false);
		}
	}
}
