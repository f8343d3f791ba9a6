using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger zone on one side of the map. While living enemies are inside it is of its Type,
/// otherwise None; each change asks the HUD to redraw its warnings.
/// </summary>
public class WaringArea : MonoBehaviour
{
	public WarningType Type = WarningType.WarningOnLeft;

	private List<EnemyAIWithNavAgent> enemies = new List<EnemyAIWithNavAgent>();
	private WarningType currentType = WarningType.None;

	public WarningType CurrentType
	{
		get { return currentType; }
	}

	void OnEnable()
	{
		GamingManager.WaringAreas.Add(this);
	}

	void OnDisable()
	{
		GamingManager.WaringAreas.Remove(this);
		enemies.Clear();
		Refresh();
	}

	void OnTriggerEnter(Collider other)
	{
		EnemyAIWithNavAgent enemy = other.GetComponentInParent<EnemyAIWithNavAgent>();
		if (enemy != null && !enemies.Contains(enemy))
		{
			enemies.Add(enemy);
		}
	}

	void OnTriggerExit(Collider other)
	{
		enemies.Remove(other.GetComponentInParent<EnemyAIWithNavAgent>());
	}

	/// <summary>
	/// Enemies that died or went back to the pool inside the zone stop counting here.
	/// </summary>
	void Update()
	{
		enemies.RemoveAll(e => e == null || !e.isAlive || !e.gameObject.activeInHierarchy);
		Refresh();
	}

	private void Refresh()
	{
		WarningType type = enemies.Count > 0 ? Type : WarningType.None;
		if (type != currentType)
		{
			currentType = type;
			if (GamingManager.Player != null) GamingManager.Player.RefreshWaring.Send();
		}
	}
}
