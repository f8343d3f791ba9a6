/*
 * A damageable building, with an alive flag, a position and a Damage call.
 */
using UnityEngine;

public interface IBuilding
{
	bool isAlive { get; }
	Vector3 BuildingPosition { get; }
	void Damage(float damage);
}
