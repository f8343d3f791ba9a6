/*
 * A survivor that can be attacked and damaged, exposing its transform, alive flag and enemy count.
 */
using UnityEngine;

public interface ISurvivorAI
{
	Transform SurvivorTransform { get; }
	bool isAlive { get; }
	int EnemiesCount { get; }
	void AttackedByEnemy(IEnemyAI enemy);
	void ZombieCauseDamage(float damage);
}
