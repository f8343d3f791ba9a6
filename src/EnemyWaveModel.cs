/*
 * A serializable wave record pairing a wave ID with a duration, ordered by wave ID alone so a
 * sorted list runs waves in ascending order; comparing with another type throws.
 */
using PelvaRia;
using System;
using UnityEngine;

[Serializable]
public class EnemyWaveModel : System.IComparable
{
    public int waveID;
    public int WaveID
    {
        get { return waveID; }
        set { waveID = value; }
    }

    public float duration;
    public float Duration
    {
        get { return duration; }
        set { duration = value; }
    }

    public int CompareTo(object obj)
    {
        EnemyWaveModel enemy = obj as EnemyWaveModel;
        if (enemy == null) throw new System.ArgumentException("Object is not an EnemyWaveModel", "obj");
        return WaveID.CompareTo(enemy.WaveID);
    }
}
