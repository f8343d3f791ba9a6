using System;
using UnityEngine;

/// <summary>
/// LoadingManager
/// </summary>
public static class LoadingManager
{
    /// <summary>
    /// 加载的场景名称
    /// </summary>
    public static string loadingSceneName;
    /// <summary>
    /// 是否加载新场景后立即删除 Loading 界面
    /// </summary>
    public static bool shouLoadNext;
    /// <summary>
    /// 用于检测是否正在加载 Loading 场景
    /// </summary>
    public static Action onLoading;
    /// <summary>
    /// 用于检测加载 Loading 场景完成
    /// </summary>
    public static Action onLoaded;
    /// <summary>
    /// Loading 界面完毕后，进行一些需要操作的方法
    /// </summary>
    public static Action afterLoaded;

    /// <summary>
    /// 加载游戏场景
    /// </summary>
    /// <param name="sceneName">游戏场景名称</param>
    /// <param name="shouShowNextImmediately">是否加载新场景后立即删除 Loading 界面</param>
    /// <param name="_onLoading">开始加载 Loading 场景事件</param>
    /// <param name="_onLoaded">加载 Loading 场景完成事件</param>
    public static void LoadLevel(string sceneName, bool shouShowNextImmediately = true, Action _onLoading = null, Action _onLoaded = null, Action _afterLoaded = null)
    {
        // Empty names are ignored, and callbacks stored by an earlier call are kept.
        if (string.IsNullOrEmpty(sceneName))
        {
            return;
        }

        // 存储参数
        loadingSceneName = sceneName;
        // Stored statically because LoadingHelper in the Loading scene reads them after the
        // switch. Every callback is overwritten, and passing null clears it.
        shouLoadNext = shouShowNextImmediately;
        onLoading = _onLoading;
        onLoaded = _onLoaded;
        afterLoaded = _afterLoaded;

        // 加载 Loading 场景
        Application.LoadLevel("Loading");
    }
}
