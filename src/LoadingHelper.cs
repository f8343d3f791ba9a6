/*
 * Runs in the loading scene and drives the load that LoadingManager has set up. It shows one
 * random tip object, loads the target scene asynchronously and calls the onLoading and onLoaded
 * callbacks in turn. If shouLoadNext is false it waits each frame until other code sets it true,
 * then calls afterLoaded and destroys itself. Exceptions from the callbacks are logged and do not
 * stop the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loading 负责监控进度、预加载资源。通过提供的静态方法来设置参数。
/// </summary>
public class LoadingHelper : MonoBehaviour
{
    public GameObject[] trips;

    private IEnumerator Start()
    {
        DontDestroyOnLoad(gameObject);

        // 预加载
        if (trips != null && trips.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
            // can be chosen.
            trips[Random.Range(0, trips.Length)].SetActive(true);
        }
        if (LoadingManager.loadingSceneName == null)
        {
            // Opening this scene without LoadLevel falls back to the start scene and keeps the
            // loading screen until shouLoadNext is set.
            LoadingManager.loadingSceneName = GameScene.RealStartScene.ToString();
            LoadingManager.shouLoadNext = false;
        }



        // 加载新 Level
        AsyncOperation async = Application.LoadLevelAsync(LoadingManager.loadingSceneName);
        yield return async;

        if (LoadingManager.onLoading != null)
        {
            try
            {
                LoadingManager.onLoading();
            }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        // Yielding on async above already waits for completion, so this loop ends at once unless
        // the load is still running.
        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (LoadingManager.onLoaded != null)
        {
            try
            {
                LoadingManager.onLoaded();
            }
            catch (System.Exception e) { Debug.LogException(e); }
        }

        if (!LoadingManager.shouLoadNext)
        {
            bool wait = true;

            do
            {
                try
                {
                    // Other code must set shouLoadNext to true to end this wait; until then the
                    // helper yields every frame.
                    wait = !LoadingManager.shouLoadNext;
                }
                catch
                {
                    wait = false;
                }

                if (wait)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            while (wait);
        }

        if (LoadingManager.afterLoaded != null)
        {
            try
            {
                LoadingManager.afterLoaded();
            }
            catch (System.Exception e) { Debug.LogException(e); }
        }



        // 完成预加载、设置和加载测试，移除 Loading 物体。
        Destroy(gameObject);
        // Cleared after the load so the next loading scene opened without LoadLevel uses the
        // default.
        LoadingManager.loadingSceneName = null;
    }
}
