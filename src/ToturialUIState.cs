/*
 * Tutorial overlay driven by a StateKit machine with two states. ToturialShowState fades the
 * overlay in and drives vp time toward 0.001. ToturialHideState fades it out and drives time back
 * to 1. ToturialBase owns the alpha tween, deactivates the object when the fade-out ends, and
 * updates the machine every frame. GamingUIState enters the show state on begin, and the show
 * state drops back to hide when it should not be shown.
 */
using UnityEngine;
using Prime31.StateKit;

public class ToturialHideState : SKState<ToturialBase>
{
    public override void begin()
    {
        base.begin();
        _context.Hide();
    }

    public override void update(float deltaTime)
    {
        vp_TimeUtility.FadeTimeScale(1, 0.2f);
    }

    public override void end()
    {
        base.end();
    }
}

public class ToturialShowState : SKState<ToturialBase>
{
    /// <summary>
    /// The getter first clears isShowed if the context asked for a reset. It returns true only
    /// while GameController.ShowToturial is on and the tutorial has not been shown in this state's
    /// lifetime.
    /// </summary>
    public bool ShouldShow
    {
        get
        {
            if (_context.Reset)
            {
                isShowed = false;
                _context.Reset = false;
            }
            if (GameController.ShowToturial)
            {
                return !isShowed;
            }
            else
            {
                isShowed = false;
                return false;
            }
        }
        // The assigned value is ignored. If the tutorial was showing, it is marked as shown, or,
        // when the context's EndToturial is set, tutorials are switched off globally.
        set
        {
            if (ShouldShow)
            {
                if (_context.EndToturial)
                {
                    GameController.ShowToturial = false;
                    isShowed = false;
                }
                else
                {
                    isShowed = true;
                }
            }
        }
    }

    bool isShowed;

    public void Reset()
    {
        isShowed = false;
    }

    public override void begin()
    {
        base.begin();
        _context.Show();
    }

    public override void reason()
    {
        base.reason();
        // Entering this state when showing is no longer wanted leaves it on the next reason check,
        // so the overlay fades back out.
        if (!ShouldShow)
        {
            _machine.changeState<ToturialHideState>();
        }
    }

    public override void update(float deltaTime)
    {
        vp_TimeUtility.FadeTimeScale(0.001f, 0.2f);
    }

    public override void end()
    {
        base.end();
        // Marks this showing as done, so a later entry to the show state goes straight back to
        // hide.
        ShouldShow = false;
    }
}

public class ToturialBase: MonoBehaviour
{
    TweenAlpha tweener;
    GameObject _gameObject;

    /// <summary>
    /// Created on first use: a 0.5 s alpha tween from 0 to 1 on this object, whose finish handler
    /// checks whether a reverse fade has completed.
    /// </summary>
    public TweenAlpha Tweener
    {
        get
        {
            if (tweener == null)
            {
                tweener = TweenAlpha.Begin(_gameObject, 0.5f, 1);
                tweener.from = 0;
                EventDelegate.Add(tweener.onFinished, OnTweenFinished);
            }
            return tweener;
        }
    }

    public bool Reset
    {
        get;
        set;
    }

    public bool EndToturial;

    public SKStateMachine<ToturialBase> Machine
    {
        get;
        private set;
    }

    void Awake()
    {
        _gameObject = gameObject;
        // The machine starts in the hide state, so the overlay stays hidden until something
        // changes to ToturialShowState.
        Machine = new SKStateMachine<ToturialBase>(this, new ToturialHideState());
        Machine.addState(new ToturialShowState());
    }

    void Update()
    {
        Machine.update(Time.deltaTime);
    }

    public void Show()
    {
        // The object is activated before the fade-in because OnTweenFinished deactivates it after
        // a fade-out.
        _gameObject.SetActive(true);
        Tweener.PlayForward();
    }

    public void Hide()
    {
        Tweener.PlayReverse();
    }

    void OnTweenFinished()
    {
        // A value of 0 means the reverse fade has finished: the overlay is deactivated and the
        // time scale is restored to 1 immediately.
        if (Tweener.value == 0)
        {
            _gameObject.SetActive(false);
            vp_TimeUtility.TimeScale = 1;
        }
    }

    public void OnHideClicked()
    {
        Machine.changeState<ToturialHideState>();
    }
}
