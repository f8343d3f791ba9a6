using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Platforms : MonoBehaviour
{
    static List<Platform> Current
    {
        get
        {
            List<Platform> p = new List<Platform>();
            p.Add(Platform.Unknown);
            
#if UNITY_ANDROID
            p.Add(Platform.Android);
            p.Add(Platform.Google);
#endif
            return p;
        }
    }

    public static bool Is(params Platform[] platforms)
    {
        return platforms.Any(platform => Current.Contains(platform));
    }
    static bool _Is(Platform platform)
    {
        return Current.Contains(platform);
    }

    /// <summary>
    /// 值 false 表示 set inactive，true 表示 auto destory
    /// </summary>
    public bool autoDestory;
    public List<Platform> platforms;

    void Awake()
    {
        bool active = platforms.Exists(_Is);

        if (!active) Debug.LogError(string.Format("[Platforms] {0} is not valid on this platform, {1}!", name, (!autoDestory ? "set inactive" : "auto destory")));

        gameObject.SetActive(active);

        if (autoDestory && !active) Destroy(gameObject);
    }
}
