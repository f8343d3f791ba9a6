/*
 * Single MonoBehaviour that owns the shared ICT timer list and drives it each frame. Update calls
 * Invoke on every timer, OnApplicationPause pauses or resumes them through Pause2/Resume2, and
 * closed timers are removed from the list on the next pass. The static Timer methods create and
 * register a timer but do not start it, and they need Awake to have run first so that Timers
 * exists. It also runs coroutines that download an image and pass it to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public delegate void ICTAction(ICT timer);
public delegate void FASRICallback(Texture texture);

public class InitCoroutine : MonoBehaviour
{
    static InitCoroutine instance;
    static ICTAction tw;


    public static List<ICT> Timers { get; private set; }

    void Awake()
    {
        // Only 1 InitCoroutine
        if (!instance)
            instance = this;
        else
        {
            // Destroys only the duplicate component, so the first instance keeps the timer list.
            Destroy(this);
            return;
        }

        // Init Vars
        Timers = new List<ICT>();

    }//Awake()

    void OnApplicationPause(bool isPause)
    {
        // Pause2 and Resume2 freeze and unfreeze each timer's elapsed time while the app is in the
        // background.
        doTimers(timer =>
        {
            if (isPause)
                timer.Pause2();
            else
                timer.Resume2();
        });
    }

    void Update()
    {
        doTimers(timer => timer.Invoke());
    }


    /// <summary>
    /// Works on a copy, so removing closed timers, or a timer callback that adds a new timer, does
    /// not break the loop; a timer added this way is handled on the next pass.
    /// </summary>
    void doTimers(ICTAction action)
    {
        if (Timers.Count > 0)
            new List<ICT>(Timers).ForEach(timer =>
            {
                if (timer.IsClosed)
                    Timers.Remove(timer);
                else if (action != null)
                    action(timer);
            });
    }


    public static ICT Timer(float interval, Action action, ICTType type = ICTType.Idle, bool ignoreTimeScale = true)
    {
        // Returned stopped; the caller must call Start on it.
        ICT timer = new ICT(interval, action, type, ignoreTimeScale);
        Timers.Add(timer);
        return timer;
    }
    public static ICT Timer2(float interval, Func<bool> func, ICTType type = ICTType.Idle, bool ignoreTimeScale = true)
    {
        ICT timer = new ICT(interval, func, type, ignoreTimeScale);
        Timers.Add(timer);
        return timer;
    }


    public static void FetchAndShowRemoteImage(string url , FASRICallback callback)
    {
        // Uses the static instance, so an InitCoroutine must already have woken.
        instance._FetchAndShowRemoteImage(url , callback);
    }
    void _FetchAndShowRemoteImage(string url , FASRICallback callback)
    {
        StartCoroutine(_FetchAndShowProfileImage2(url, callback));
    }

    IEnumerator _FetchAndShowProfileImage2(string url, FASRICallback callback)
    {

        Debug.Log("Fetch remote image from url: " + url);
        WWW www = new WWW(url);

        yield return www;

        // The callback runs only on success; on an error it is never called and only a log is
        // written.
        if (www.error == null)
        {
            Debug.Log("Fetch remote image success: " + www.texture);
            callback(www.texture);
        }
        else
        {
            Debug.Log("Fetch remote image fail: " + www.error);
        }
        www.Dispose();
    }

}
