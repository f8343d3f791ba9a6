/*
 * Runs the in-game HUD state. It wires the on-screen buttons and the camera drag area to
 * MobileFPSInput and GamingManager. It spends stocked items from GameController.GamingItems to
 * start effects that end on vp_Timer handles, and it refreshes the ammo and kill labels every
 * update. It also handles the player's message and start/stop callbacks for the sniper scope,
 * weapon icons, queued game messages and side warnings. begin registers the state with
 * GamingManager.Player and subscribes to the enemy count event; end undoes both and stops
 * shooting, zoom, warnings and the item button pulses.
 */
using UnityEngine;
using System.Collections.Generic;

public class GamingUIState : UIState
{
    public MobileFPSInput input;
    public GameObject ShootButton;
    public UIDragSpringDelta dragButton;
    public GameObject ChangeToNextWeaponButton;
    public GameObject ReloadButton;
    public GameObject ZoomButton;
    public GameObject SniperScope;
    public GameObject Crosshair;
    public GameObject ScopeMagnificationButton;
    public UILabel ScopeMagnificationLabel;
    public GameObject TimeFreezingButton;
    private UILabel timeFreezingLabel;
    private UITweener timeFreezingUITweener;
    public GameObject C4Button;
    private UILabel c4Label;
    public GameObject GatlingGunButton;
    private UILabel gatlingGunLabel;
    private UITweener gatlingGunUITweener;
    public GameObject SuperClipButton;
    private UILabel superClipLabel;
    private UITweener superClipUITweener;
    public GameObject SkipWavesButton;
    private UILabel skipWavesLabel;
    public GameObject DoubleCoinsButton;
    private UILabel doubleCoinsLabel;
    private TweenAlpha doubleCoinsTweener;
    /// <summary>
    /// Neither doubleCoinsHandler nor tweenScaleHandler is ever replaced, so Active and Cancel
    /// always refer to the one pending timer for that effect; tweenScaleHandler holds the 5-second
    /// repeat of the item button pulse.
    /// </summary>
    private vp_Timer.Handle doubleCoinsHandler = new vp_Timer.Handle();
    private vp_Timer.Handle tweenScaleHandler = new vp_Timer.Handle();

    public UILabel GameMessageLabel;
    public UITweener GameMessageUITweener;

    protected UIRoot mRoot;

    public string[] changgGunIcons;
    private UISprite changeGunUISprite;

    private UILabel bulletCountLabel;

    public AudioClip StartZoomAudio;
    public AudioClip TimeFreezingAudio;
    public AudioClip C4Audio;

    public UILabel KilledZombiesLabel;
    public UILabel KilledSurvivorsLabel;

    public ToturialBase toturial;

    private int _currentWeaponAmmoCount;
    /// <summary>
    /// Character count above which the item buttons start pulsing; a count equal to it does not
    /// trigger.
    /// </summary>
    private int warningCount = 22;
    /// <summary>
    /// Both tweens are created lazily by the Xhp02Tween and Xhp03Tween properties; use those
    /// properties rather than these fields.
    /// </summary>
    private TweenScale xhp02Tween;
    private TweenScale xhp03Tween;

    /// <summary>
    /// All listeners are added with +=, so this must run only once per object; Awake guarantees
    /// that. Each button's label and tweener are the first ones GetComponentInChildren finds under
    /// it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(ShootButton).onPress += OnShootButtonPress;
        UIEventListener.Get(ChangeToNextWeaponButton).onClick += OnChangeToNextWeaponButtonClick;
        UIEventListener.Get(ReloadButton).onClick += OnReloadButtonClick;
        UIEventListener.Get(ZoomButton).onClick += OnZoomButtonClick;
        UIEventListener.Get(ScopeMagnificationButton).onClick += OnScopeMagnificationButtonClick;
        UIEventListener.Get(C4Button).onClick += OnC4ButtonClick;
        UIEventListener.Get(GatlingGunButton).onClick += OnGatlingGunButtonClick;
        UIEventListener.Get(TimeFreezingButton).onClick += OnTimeFreezingButtonClick;
        UIEventListener.Get(SuperClipButton).onClick += OnSuperClipButtonClick;
        UIEventListener.Get(SkipWavesButton).onClick += OnSkipWavesButtonClick;
        UIEventListener.Get(DoubleCoinsButton).onClick += OnDoubleCoinsButtonClick;

        dragButton.OnDragDelegate += OnCameraButtonDrag;
        changeGunUISprite = ChangeToNextWeaponButton.GetComponent<UISprite>();
        bulletCountLabel = ReloadButton.GetComponentInChildren<UILabel>();
        c4Label = C4Button.GetComponentInChildren<UILabel>();
        gatlingGunLabel = GatlingGunButton.GetComponentInChildren<UILabel>();
        gatlingGunUITweener = GatlingGunButton.GetComponentInChildren<UITweener>();
        timeFreezingLabel = TimeFreezingButton.GetComponentInChildren<UILabel>();
        timeFreezingUITweener = TimeFreezingButton.GetComponentInChildren<UITweener>();
        superClipLabel = SuperClipButton.GetComponentInChildren<UILabel>();
        superClipUITweener = SuperClipButton.GetComponentInChildren<UITweener>();
        skipWavesLabel = SkipWavesButton.GetComponentInChildren<UILabel>();
        doubleCoinsLabel = DoubleCoinsButton.GetComponentInChildren<UILabel>();
    }

    protected override void Start()
    {
        // Hides the sniper overlay and the magnification button before base.Start, so the HUD
        // starts in the non-scoped layout until OnMessage_SniperWeaponMove reports a sniper.
        mRoot = NGUITools.FindInParents<UIRoot>(transform);
        NGUITools.SetActive(SniperScope, false);
        NGUITools.SetActive(ScopeMagnificationButton, false);
        base.Start();
    }

    /// <summary>
    /// The setter writes the label only when the value changes, so polling it every frame from
    /// update does not rebuild the label text each frame.
    /// </summary>
    public int CurrentWeaponAmmoCount
    {
        get
        {
            return _currentWeaponAmmoCount;
        }
        set
        {
            if (_currentWeaponAmmoCount != value)
            {
                _currentWeaponAmmoCount = value;
                bulletCountLabel.text = _currentWeaponAmmoCount.ToString();
            }
        }
    }

    public override void update(float deltaTime)
    {
        base.update(deltaTime);
        // Polled every frame rather than event-driven; the kill labels are reassigned
        // unconditionally.
        CurrentWeaponAmmoCount = GamingManager.Player.CurrentWeaponAmmoCount.Get();
        KilledZombiesLabel.text = GamingManager.KilledZombiesCount.ToString();
        KilledSurvivorsLabel.text = GamingManager.PlayerKillSurvivorsCount.ToString();
    }

    public override void begin()
    {
        base.begin();
        GamingManager.Player.Register(this);
        GamingManager.OnCharactorsCountChange += OnCharactorsCountChange;
        // A null input marks the first begin: only then is the input located, Restart hooked, and
        // the gatling tweener reset, so Restart is never subscribed twice. Later begins, such as
        // returning from pause, only ask for a warning refresh on the next LateUpdate.
        if (input == null)
        {
            input = FindObjectOfType(typeof(MobileFPSInput)) as MobileFPSInput;
            GamingManager.RestartDelegate += Restart;
            ResetSkillUITweener(gatlingGunUITweener);
        }
        else
        {
            OnMessage_RefreshWaring();
        }

        if (GameController.GamingItems != null)
        {
            // Only the "Xhp02" and "Xhp03" labels are set on entry; the other item labels change
            // only after that item is used.
            RefreshItemButtonLabel(c4Label, GameController.GamingItems["Xhp02"]);
            RefreshItemButtonLabel(gatlingGunLabel, GameController.GamingItems["Xhp03"]);
        }
        if (toturial != null)
        {
            toturial.Machine.changeState<ToturialShowState>();
        }

        // Runs the threshold check at once with the current count, so pulsing starts even if no
        // count change arrives after entry.
        OnCharactorsCountChange(GamingManager.CharactorsCount);
    }

    /// <summary>
    /// First access starts a 0.5 s scale tween to 1.5x on the C4 button. Its finish callback sets
    /// the button back to 0.75x scale. end samples this tween, so it gets created even if it never
    /// pulsed.
    /// </summary>
    public TweenScale Xhp02Tween
    {
        get
        {
            if (xhp02Tween == null)
            {
                xhp02Tween = TweenScale.Begin(C4Button, 0.5f, Vector3.one * 1.5f);
                EventDelegate.Add(xhp02Tween.onFinished, delegate()
                {
                    C4Button.transform.localScale = Vector3.one * 0.75f;
                });
                xhp02Tween.style = UITweener.Style.PingPong;
            }
            return xhp02Tween;
        }
    }

    public TweenScale Xhp03Tween
    {
        get
        {
            if (xhp03Tween == null)
            {
                xhp03Tween = TweenScale.Begin(GatlingGunButton, 0.5f, Vector3.one * 1.5f);
                EventDelegate.Add(xhp03Tween.onFinished, delegate()
                {
                    GatlingGunButton.transform.localScale = Vector3.one * 0.75f;
                });
                xhp03Tween.style = UITweener.Style.PingPong;
            }
            return xhp03Tween;
        }
    }

    private void OnCharactorsCountChange(int count)
    {
        // Starts the pulse cycle only when no 5-second repeat is pending, so repeated count events
        // do not stack timers.
        if (count > warningCount && !tweenScaleHandler.Active)
        {
            tweenScaleItem();
        }
    }

    /// <summary>
    /// While the count is above warningCount, Random.Range(0, 2) returns 0 or 1 and picks which
    /// button loops in PingPong; the other plays once. Both play forward, and the method
    /// reschedules itself in 5 s. Example: a count of 25 with ran 1 makes Xhp02 loop and Xhp03 grow
    /// once. Once the count drops to 22 or less, both play in reverse, both use Once, and no new
    /// timer is set, which ends the cycle.
    /// </summary>
    private void tweenScaleItem()
    {
        bool countOut = GamingManager.CharactorsCount > warningCount;
        int ran = Random.Range(0, 2);
        Xhp03Tween.style = countOut && ran == 0 ? UITweener.Style.PingPong : UITweener.Style.Once;
        Xhp02Tween.style = countOut && ran == 1 ? UITweener.Style.PingPong : UITweener.Style.Once;
        Xhp03Tween.Play(countOut);
        Xhp02Tween.Play(countOut);
        tweenScaleHandler.Cancel();
        if (countOut)
        {
            vp_Timer.In(5, () => tweenScaleItem(), tweenScaleHandler);
        }
    }

    /// <summary>
    /// Disabling before ResetToStart stops the tweener from advancing again after being put back at
    /// its start pose.
    /// </summary>
    private void ResetSkillUITweener(UITweener t)
    {
        t.enabled = false;
        t.ResetToStart();
    }

    private void Restart()
    {
        // If a gatling timeout is pending, Execute runs its callback now: it removes the gun,
        // switches weapon and resets the button tween, so a restarted game does not keep the timed
        // gun.
        if (gatlingGunHandler.Active)
        {
            gatlingGunHandler.Execute();
        }
        OnCharactorsCountChange(GamingManager.CharactorsCount);
    }

    /// <summary>
    /// Unity calls this when the app is backgrounded; entering the pause state then also pauses vp
    /// time through PauseUIState.begin.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            OnPauseButtonClick();
        }
    }

    public override void end()
    {
        base.end();
        // Releases the fire input so leaving mid-press does not keep the weapon firing.
        input.Shoot(false);
        if (GamingManager.Player != null)
        {
            GamingManager.Player.Zoom.TryStop(true);
            GamingManager.Player.Unregister(this);
        }
        warningLeft.End();
        warningRight.End();
        GamingManager.OnCharactorsCountChange -= OnCharactorsCountChange;
        // Sampling at 0 puts both buttons back at their starting scale before the tweens are
        // disabled; the repeat timer is then cancelled so tweenScaleItem cannot re-enable them.
        Xhp02Tween.Sample(0, false);
        Xhp03Tween.Sample(0, false);
        Xhp02Tween.enabled = false;
        Xhp03Tween.enabled = false;
        tweenScaleHandler.Cancel();
    }

    protected override void BeginAnimation()
    {
        UIPanelSwitcher.AlphaShow(_gameObject, 0, null);
    }

    protected override void EndAnimation()
    {
        UIPanelSwitcher.AlphaHide(_gameObject);
    }

    private void RefreshItemButtonLabel(UILabel label, ItemModel item)
    {
        label.text = string.Format("{00}", item.ItemsStock);
    }

    private void OnShootButtonPress(GameObject o, bool press)
    {
        input.Shoot(press);
    }

    private void OnCameraButtonDrag(Vector2 delta)
    {
        // Scales the drag by 1 + 2 × sensitivity; for example a sensitivity of 0.5 doubles the
        // delta before it reaches the camera.
        delta *= (1 + GameController.AimSensitivity * 2);
        input.CameraMove(delta);
    }

    private void OnChangeToNextWeaponButtonClick(GameObject o)
    {
        // Blocks manual switching while the timed gatling gun is active, so the gun is only put
        // away by its timeout.
        if (gatlingGunHandler.Active) return;
        input.ChangeToNextWeapon();
    }

    private void OnReloadButtonClick(GameObject o)
    {
        input.Reload();
    }

    private void OnZoomButtonClick(GameObject o)
    {
        input.Zoom();
    }

    private void OnScopeMagnificationButtonClick(GameObject o)
    {
        // The label changes only when the input reports that the magnification actually changed.
        if (input.NextScopeMagnification())
        {
            ScopeMagnificationLabel.text = string.Format("X{0}", GamingManager.Player.ScopeMagnification.Get());
        }
    }

    public void OnPauseButtonClick()
    {
        _machine.changeState<PauseUIState>(true);
    }

    private void OnTimeFreezingButtonClick(GameObject o)
    {
        if (GameController.GamingItems == null) return;
        ItemModel item = GameController.GamingItems["Xhp01"];
        // Use returns false when the item cannot be spent, and then nothing happens. A second use
        // while the effect runs cancels the old timer and starts a fresh 15 s one on the same
        // handle without replaying the tween, so the effect is extended and only one reset stays
        // pending.
        if (item.Use())
        {
            GamingManager.FreezeAllEnemies();
            RefreshItemButtonLabel(timeFreezingLabel, item);
            NGUITools.PlaySound(TimeFreezingAudio);

            if (timeFreezingHandler.Active)
            {
                timeFreezingHandler.Cancel();
            }
            else
            {
                timeFreezingUITweener.Play(true);
            }

            vp_Timer.In(15, () =>
            {
                ResetSkillUITweener(timeFreezingUITweener);
            }, timeFreezingHandler);
        }
    }

    private void OnC4ButtonClick(GameObject o)
    {
        if (GameController.GamingItems == null) return;
        ItemModel item = GameController.GamingItems["Xhp02"];
        if (item.Use())
        {
            GamingManager.C4DamageAll();
            RefreshItemButtonLabel(c4Label, item);
            NGUITools.PlaySound(C4Audio);
        }
    }

    /// <summary>
    /// Uses the same extend-on-repeat pattern with a 20 s timeout: only the first use adds and
    /// equips "4GatlingGun". The timeout removes the gun and calls ChangeToNextWeapon to move off
    /// it.
    /// </summary>
    private void OnGatlingGunButtonClick(GameObject o)
    {
        if (GameController.GamingItems == null) return;
        ItemModel item = GameController.GamingItems["Xhp03"];
        if (item.Use())
        {
            RefreshItemButtonLabel(gatlingGunLabel, item);
            if (gatlingGunHandler.Active)
            {
                gatlingGunHandler.Cancel();
            }
            else
            {
                GamingManager.Player.AddItem.Try(new object[] { "4GatlingGun", 1 });
                GamingManager.Player.SetWeaponByName.Try("4GatlingGun");
                gatlingGunUITweener.Play(true);
            }

            vp_Timer.In(20, () =>
            {
                GamingManager.Player.RemoveItem.Try(new object[] { "4GatlingGun", 1 });
                input.ChangeToNextWeapon();
                ResetSkillUITweener(gatlingGunUITweener);
            }, gatlingGunHandler);
        }
    }

    /// <summary>
    /// The first use turns on infinite ammo for the current weapon; a repeat use only restarts the
    /// 20 s timer that turns it back off.
    /// </summary>
    private void OnSuperClipButtonClick(GameObject o)
    {
        if (GameController.GamingItems == null) return;
        ItemModel item = GameController.GamingItems["Xhp04"];

        if (item.Use())
        {
            RefreshItemButtonLabel(superClipLabel, item);
            if (superClipHandler.Active)
            {
                superClipHandler.Cancel();
            }
            else
            {
                GamingManager.Player.InfinityCurrentWeaponAmmo.Try(true);
                superClipUITweener.Play(true);
            }

            vp_Timer.In(20, () =>
            {
                GamingManager.Player.InfinityCurrentWeaponAmmo.Try(false);
                ResetSkillUITweener(superClipUITweener);
            }, superClipHandler);
        }
    }

    private void OnSkipWavesButtonClick(GameObject o)
    {
        if (GameController.GamingItems == null) return;
        ItemModel item = GameController.GamingItems["Xhp05"];
        if (item.Use())
        {
            input.SkipWaves();
            RefreshItemButtonLabel(skipWavesLabel, item);
        }
    }

    private void OnDoubleCoinsButtonClick(GameObject o)
    {
        // Ignored while GamingManager.isDoubleCoins is set, so the item is not spent while double
        // coins is already active.
        if (GameController.GamingItems == null || GamingManager.isDoubleCoins) return;

        ItemModel item = GameController.GamingItems["Xhp06"];
        if (item.Use())
        {
            input.DoubleCoins();
            RefreshItemButtonLabel(doubleCoinsLabel, item);
            doubleCoinsHandler.Cancel();
            if (doubleCoinsTweener != null)
            {
                doubleCoinsTweener.style = UITweener.Style.Once;
                doubleCoinsTweener.Play(false);
                doubleCoinsTweener.onFinished.Clear();
            }
        }
    }

    private vp_Timer.Handle timeFreezingHandler = new vp_Timer.Handle();
    private vp_Timer.Handle gatlingGunHandler = new vp_Timer.Handle();
    private vp_Timer.Handle superClipHandler = new vp_Timer.Handle();

    /// <summary>
    /// Shows the scope overlay instead of the crosshair for a sniper weapon. The magnification
    /// button appears only if the player reports more than one magnification, and the label is
    /// refreshed from the player's current value.
    /// </summary>
    protected virtual void OnMessage_SniperWeaponMove(bool isSniper)
    {

        SniperScope.SetActive(isSniper);
        ScopeMagnificationButton.SetActive(isSniper && GamingManager.Player.HaveMultiScopeMagnifications.Try());
        ScopeMagnificationLabel.text = string.Format("X{0}", GamingManager.Player.ScopeMagnification.Get());
        Crosshair.SetActive(!isSniper);
    }

    protected virtual void OnStop_SetWeapon()
    {
        // Maps SetWeapon argument 1, 2 or 3 to changgGunIcons[0..2], so the array needs at least
        // three entries; any other value leaves the icon unchanged.
        switch ((int)GamingManager.Player.SetWeapon.Argument)
        {
            case 1:
                changeGunUISprite.spriteName = changgGunIcons[0];
                break;
            case 2:
                changeGunUISprite.spriteName = changgGunIcons[1];
                break;
            case 3:
                changeGunUISprite.spriteName = changgGunIcons[2];
                break;
        }
    }

    protected virtual void OnStart_Zoom()
    {
        NGUITools.PlaySound(StartZoomAudio);
    }

    List<string> messagesList = new List<string>();
    bool isExcutingMessageQueue;

    protected virtual void OnMessage_ShowGameMessage(string message)
    {
        // Only messages still waiting in the list are deduplicated; the message being shown has
        // already been removed, so it can be queued again.
        if (messagesList.Contains(message)) return;
        messagesList.Add(message);
        if (!isExcutingMessageQueue)
        {
            ExcuteMessageQueue();
        }
    }

    /// <summary>
    /// Requires a non-empty list. Each message shows for 2 s, is hidden, and the next one starts
    /// after the hide tween's duration. Both delays are multiplied by Time.timeScale; for example,
    /// with a duration of 0.5 and a time scale of 1, the hide happens at 2 s and the next message
    /// at 2.5 s. The flag stays true until the list is empty, so OnMessage_ShowGameMessage does not
    /// start a second chain.
    /// </summary>
    private void ExcuteMessageQueue()
    {
        isExcutingMessageQueue = true;
        string message = messagesList[0];
        messagesList.RemoveAt(0);
        GameMessageLabel.text = message;
        ShowTheMessage(true);
        vp_Timer.In(2 * Time.timeScale, () => ShowTheMessage(false));
        vp_Timer.In((2 + GameMessageUITweener.duration) * Time.timeScale, () =>
        {
            if (messagesList.Count <= 0)
            {
                isExcutingMessageQueue = false;
            }
            else
            {
                ExcuteMessageQueue();
            }
        });
    }

    private void ShowTheMessage(bool show)
    {
        GameMessageUITweener.Play(show);
    }

    public WarningAnimation warningLeft;
    public WarningAnimation warningRight;

    /// <summary>
    /// Refresh requests only set this flag, and LateUpdate does the work, so several requests in
    /// one frame cause one refresh.
    /// </summary>
    protected bool shouldRefreshWarning;

    protected virtual void OnMessage_RefreshWaring()
    {
        shouldRefreshWarning = true;
    }

    protected virtual void LateUpdate()
    {
        if (shouldRefreshWarning)
        {
            RefreshWaring();
        }
    }

    protected virtual void RefreshWaring()
    {
        if (isNeedToShowWaringAt(WarningType.WarningOnLeft))
        {
            warningLeft.Show();
        }
        else
        {
            warningLeft.End();
        }
        if (isNeedToShowWaringAt(WarningType.WarningOnRight))
        {
            warningRight.Show();
        }
        else
        {
            warningRight.End();
        }
        shouldRefreshWarning = false;
    }

    protected virtual bool isNeedToShowWaringAt(WarningType type)
    {
        // Returns true if any warning area currently has the type; an empty area list gives false,
        // and the warning is ended.
        for (int i = GamingManager.WaringAreas.Count - 1; i >= 0; i--)
        {
            if (GamingManager.WaringAreas[i].CurrentType == type)
            {
                return true;
            }
        }
        return false;
    }
}
