/*
 * A serializable spawn entry naming an enemy prefab, how many to spawn, and its wave, index and
 * duration. Entries sort by wave and then by index, and the prefab is loaded from Resources on
 * first use.
 */
using PelvaRia;
using PathologicalGames;
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class EnemySpawnModel : System.IComparable
{
    public int waveID;

    public int WaveID
    {
        get { return waveID; }
        set { waveID = value; }
    }

    public string enemyName;
    public string EnemyName
    {
        get { return enemyName; }
        set { enemyName = value; }
    }

    public int enemyCount;
    public int EnemyCount
    {
        get { return enemyCount; }
        set { enemyCount = value; }
    }

    public int index;
    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public float duration;
    public float Duration
    {
        get { return duration; }
        set { duration = value; }
    }
    
    public int CompareTo(object obj)
    {
        EnemySpawnModel enemy = obj as EnemySpawnModel;
        if (enemy == null) throw new System.ArgumentException("Object is not an EnemySpawnModel", "obj");

        // Wave decides first and index breaks ties: (wave 2, index 1) sorts before (wave 2, index
        // 3) but after (wave 1, index 9).
        int ret = WaveID.CompareTo(enemy.WaveID);
        if (ret == 0)
        {
            return Index.CompareTo(enemy.Index);
        }
        else
        {
            return ret;
        }
    }

    private Transform enemy = null;
    public Transform Enemy
    {
        get
        {
            // Loaded from Resources/Human/<EnemyName> and cached; a missing asset stays null, so
            // the load is retried on every access.
            if (enemy == null)
            {
                enemy = Resources.Load<Transform>(string.Format("Human/{0}", EnemyName));
            }
            return enemy;
        }
    }
    
	public override string ToString ()
	{
		return string.Format ("[EnemySpawnModel: WaveID={0}, EnemyName={1}, EnemyCount={2}, Index={3}, Duration={4}]", WaveID, EnemyName, EnemyCount, Index, Duration);
	}


}
