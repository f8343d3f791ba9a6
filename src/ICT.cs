/*
 * Timer that runs an Action or a Func<bool> once more than Interval seconds have gone by while it
 * is running. A timer is created stopped: Start begins it, Invoke must be called repeatedly to
 * check elapsed time and fire, and the ICTType decides whether it then stops, restarts or closes
 * for good. Pause/Start and Pause2/Resume2 both freeze elapsed time by flipping fix, and any call
 * on a closed timer only logs an error.
 */
using System;

public class ICT
{
    /// <summary>
    /// Seconds that Elapsed must exceed before Invoke fires.
    /// </summary>
    float interval;

    Action action;
    Func<bool> func;

    ICTType type;
    bool ignoreTimeScale;

    /// <summary>
    /// While running, fix holds the total paused time; while paused, it holds the moment the pause
    /// began. Each pause from running, or resume, flips it with time - fix.
    /// </summary>
    float fix;
    bool isPause;
    bool isPause2;

    public bool IsClosed { get; private set; }

    /// <summary>
    /// Running means start is set; Stop sets it back to -1.
    /// </summary>
    public bool Enabled
    {
        get { return start != -1; }
        private set
        {
            if (value)
            {
                if (!Enabled) Start();
            }
            else
            {
                if (Enabled) Stop();
            }
        }
    }

    float time
    {
        get
        {
            // Scaled game time, or real time since startup when ignoreTimeScale is true.
            return !ignoreTimeScale ? UnityEngine.Time.time : UnityEngine.Time.realtimeSinceStartup;
        }
    }

    float start = -1;

    public bool Paused
    {
        get { return isPause; }
        private set
        {
            if (value)
            {
                if (!Paused) Pause();
            }
            else
            {
                if (Paused) Start();
            }
        }
    }
    /// <summary>
    /// For example, started at 10, paused at 15 (fix becomes 15), resumed at 18 (fix becomes 3): at
    /// 20 Elapsed is 20 - 10 - 3 = 7. While paused the result stays at 5.
    /// </summary>
    public float Elapsed { get { return !Enabled ? 0 : time - start - (!isPause && !isPause2 ? fix : time - fix); } }

    public float Interval { get { return interval; } }

    ICT(float _interval, ICTType _type, bool _ignoreTimeScale)
    {
        interval = _interval;
        type = _type;
        ignoreTimeScale = _ignoreTimeScale;
    }

    public ICT(float _interval, Action _action, ICTType _type, bool _ignoreTimeScale) : this(_interval, _type, _ignoreTimeScale)
    {
        action = _action;
        func = null;
        // A null delegate gives a timer that is closed from the start.
        IsClosed = action == null;
    }

    public ICT(float _interval, Func<bool> _func, ICTType _type, bool _ignoreTimeScale) : this(_interval, _type, _ignoreTimeScale)
    {
        func = _func;
        action = null;
        IsClosed = func == null;
    }

    private bool AlreadyClosed()
    {
        if (IsClosed)
            UnityEngine.Debug.LogError("[ICT] Already Closed!");
        return IsClosed;
    }

    public void Restart()
    {
        if (AlreadyClosed()) return;

        UnityEngine.Debug.Log("[ICT] Restart.");
        Stop();
        Start();
    }

    /// <summary>
    /// Resumes after Pause; otherwise it starts only if stopped, so calling it on a running timer
    /// keeps the current start time.
    /// </summary>
    public void Start()
    {
        if (AlreadyClosed()) return;

        if (isPause)
        {
            UnityEngine.Debug.Log("[ICT] Resume.");
            // fix held the moment of the pause, so time - fix adds this pause's length to the
            // total paused time.
            fix = time - fix;
            isPause = false;
        }
        else
        {
            if (!Enabled) {
                UnityEngine.Debug.Log("[ICT] Start.");
                start = time;
            }
        }
    }

    public void Stop()
    {
        if (AlreadyClosed()) return;

        if (Enabled)
        {
            UnityEngine.Debug.Log("[ICT] Stop.");
            // Clears all pause state so the next Start begins from zero.
            start = -1;
            fix = 0;
            isPause = false;
            isPause2 = false;
        }
    }

    public void Pause()
    {
        if (AlreadyClosed()) return;

        if (Enabled && !isPause)
        {
            UnityEngine.Debug.Log("[ICT] Pause.");
            isPause = true;
            // Under Pause2 fix already holds the pause moment, so Pause takes that hold over.
            if (!isPause2) fix = time - fix;
            // Clearing isPause2 here means the next Start ends both pauses in one flip.
            isPause2 = false;
        }
    }

    public void Close()
    {
        if (AlreadyClosed()) return;

        Stop();
        UnityEngine.Debug.Log("[ICT] Close.");
        IsClosed = true;
    }

    /// <summary>
    /// Does nothing unless running, not paused by Pause and past Interval; a Pause2 pause still
    /// lets it fire here, because Elapsed stays frozen but can already be past Interval.
    /// </summary>
    public void Invoke()
    {
        if (AlreadyClosed()) return;

        if (Enabled && !Paused && Elapsed > Interval)
        {
            if (action != null)
            {
                // Exceptions from the action are swallowed, so the type's next step still happens.
                try { action(); } catch { }

                // Idle stops and waits for another Start, Loop restarts from zero, Once closes for
                // good.
                switch (type)
                {
                    case ICTType.Idle:
                        Stop();
                        break;
                    case ICTType.Loop:
                        Restart();
                        break;
                    case ICTType.Once:
                        Close();
                        break;
                }//switch
            }

            if (func != null)
            {
                bool result = false;
                try { result = func(); } catch { }

                // A true result ends the timer (Once closes it, Idle and Loop stop it); false
                // restarts it, so the func is tried again after another Interval. An exception
                // counts as false.
                if (result)
                {
                    switch (type)
                    {
                        case ICTType.Idle:
                        case ICTType.Loop:
                            Stop();
                            break;
                        case ICTType.Once:
                            Close();
                            break;
                    }//switch
                }//if result
                else
                    Restart();
            }//if func
        }//if start
    }

    /// <summary>
    /// Second pause used by InitCoroutine when the app is paused; it works only while running and
    /// not paused by Pause.
    /// </summary>
    public void Pause2()
    {
        if (AlreadyClosed()) return;

        if (Enabled && !Paused && !isPause2)
        {
            fix = time - fix;
            isPause2 = true;
        }
    }
    /// <summary>
    /// Undoes Pause2 only; if Pause was called meanwhile, Pause has already cleared isPause2 and
    /// Start ends the pause instead.
    /// </summary>
    public void Resume2()
    {
        if (AlreadyClosed()) return;

        if (Enabled && !Paused && isPause2)
        {
            isPause2 = false;
            fix = time - fix;
        }
    }

}//ICT

/// <summary>
/// What a timer does after it fires; see Invoke.
/// </summary>
public enum ICTType
{
    Idle,
    Loop,
    Once
}
