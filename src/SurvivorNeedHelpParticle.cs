/*
 * Shows one pooled help effect per survivor, loaded from Resources under a localized prefab name.
 * isPlaying blocks a second spawn, and disabling the component despawns the effect.
 */
using UnityEngine;

public class SurvivorNeedHelpParticle : MonoBehaviour
{
    Transform helpParticle;
    bool isPlaying = false;
    Transform playingParticle;

    Vector3 positionfix = Vector3.zero;

    void Awake()
    {
        string path = "Effects/" + Localization.Get("prefab-help");
        GameObject go = Resources.Load(path) as GameObject;
        helpParticle = go.transform;

        // The prefab's own position becomes an offset added to every spawn point.
        positionfix = helpParticle.position;
    }

    public void ShowHelpAt(Vector3 position)
    {
        if (helpParticle == null || isPlaying) return;

        playingParticle = PathologicalGames.PoolManager.Pools["ParticlesPool"].Spawn(helpParticle,position + positionfix,Quaternion.identity);

        isPlaying = true;
    }

    public void HideHelp()
    {
        if (playingParticle == null || !isPlaying) return;
        PathologicalGames.PoolManager.Pools["ParticlesPool"].Despawn(playingParticle);
        isPlaying = false;
    }

    void OnDisable()
    {
        HideHelp();
    }
}
