using System;
using UnityEngine;

/// <summary>
/// Decides when to ask the player to rate the app and what to do with the answer, keeping its state
/// in xDataPrefs under "Reviews". flag 0 means not yet answered, 1 means never ask again and -1
/// means "ignore", with time holding when that answer was given. Run counts each call and shows the
/// dialog when due; the onComplete callback runs either at once or after the dialog's buttons are
/// handled. The static Reviews class holds the one instance and forwards Run to it.
/// </summary>
public class ReviewsView : MonoBehaviour
{
    public string AppleID;
    public string BundleIdentifier;
    /// <summary>
    /// Min, Count and Days are raised to at least 1 in Awake, so the modulo and day comparison in
    /// Run always have a positive value.
    /// </summary>
    public int Min = 1;
    public int Count = 1;
    public int Days = 1;

    public bool OneOff;

    private Action _onComplete;

    string xIndex = "Reviews";

    /// <summary>
    /// Each of these properties reads or writes xDataPrefs on every access; no value is kept in a
    /// field.
    /// </summary>
    bool isInited
    {
        set { xDataPrefs.Set(xIndex, "isInited", value); }
        get { return xDataPrefs.Get<bool>(xIndex, "isInited"); }
    }

    int flag
    {
        set { xDataPrefs.Set(xIndex, "flag", value); }
        get { return xDataPrefs.Get<int>(xIndex, "flag"); }
    }
    int count
    {
        set { xDataPrefs.Set(xIndex, "count", value); }
        get { return xDataPrefs.Get<int>(xIndex, "count"); }
    }
    string time
    {
        set { xDataPrefs.Set(xIndex, "time", value); }
        get { return xDataPrefs.Get<string>(xIndex, "time"); }
    }

    void Awake()
    {
        if (Reviews.Singleton != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Reviews.Singleton = this;
        }

        DontDestroyOnLoad(gameObject);

        Min = Min <= 0 ? 1 : Min;
        Count = Count <= 0 ? 1 : Count;
        Days = Days <= 0 ? 1 : Days;

        // With an empty BundleIdentifier the saved state is never set up, so Run works on whatever
        // xDataPrefs returns by default.
        if (string.IsNullOrEmpty(BundleIdentifier))
        {
            Debug.LogError("[Reviews] Disabled. Invalid Bundle Identifier !");
        }
        else if (!isInited)
        {
            isInited = true;
            flag = 0;
            count = 0;
            time = string.Empty;
            xDataPrefs.Save(xIndex);
        }
    }

    public void Run(Action onComplete)
    {
        _onComplete = onComplete;

        bool showed = false;

        if (flag == -1)
        {
            // 如果距离上次时间已经 >= 设定的 天数（Days）
            if ((DateTime.Now - DateTime.Parse(time)).Days >= Days)
            {
                showed = showAlert();
            }
        }
        else if (flag == 0) // 如果玩家还没有操作“好评”
        {
            // 玩家使用 App 的时间（次数）超过 Min ，且满足 Count
            int _c = count + 1 - Min;
            if (_c == 0 || (_c > 0 && (_c % Count) == 0))
            {
                showed = showAlert();
            }
        }

        // Counted even when the dialog shows, so the schedule moves forward on every run.
        count += 1;
        // When the dialog is shown, onComplete waits for OnCallBack instead.
        if (!showed && _onComplete != null)
            _onComplete();
    }

    private bool showAlert()
    {
        UIMessage.ShowConform("RateThisGame", OnCallBack, false);

        return true;
    }

    void OnCallBack(UIMessage.ConformEnum index)
    {
        if (index == UIMessage.ConformEnum.Confirm)
        {
            flag = 1;
            time = string.Empty;

            // Opens the store page built from BundleIdentifier, then calls onComplete only after
            // the thank-you alert closes.
            Application.OpenURL("http://play.google.com/store/apps/details?id=" + BundleIdentifier);
            UIMessage.ShowAlert("ThanksForRate", () =>
            {
                if (_onComplete != null)
                    _onComplete();
            }, false);
        }
        else
        {
            if (index == UIMessage.ConformEnum.Cancel)
            {
                // With OneOff, Cancel stops all future asks; otherwise the counter schedule above
                // applies again.
                flag = OneOff ? 1 : 0;
                time = string.Empty;
            }
            else
            {
                // Any other answer sets the "ignore" state and records its time for the Days
                // check.
                flag = -1;                   // “忽略”
                time = DateTime.Now.ToString();
            }

            if (_onComplete != null)
                _onComplete();
        }
    }
}

public static class Reviews
{
    public static ReviewsView Singleton;

    /// <summary>
    /// Logs an error and returns false when no ReviewsView has registered itself yet.
    /// </summary>
    private static bool IsSingleton
    {
        get
        {
            if (Singleton != null)
                return true;

            Debug.LogError("[Reviews] Uninstantiated.");

            return false;
        }
    }

    public static void Run()
    {
        Run(null);
    }
    public static void Run(Action onComplete)
    {
        if (IsSingleton) Singleton.Run(onComplete);
    }
}
