/*
 * Revive offer state. begin shows the "Xhp07" stock and plays the revive button tween. A one-shot
 * timer either shows the first-revive prompt or, once a revive has been used, moves to game over
 * when the tween's full duration runs out. Paying with the item, or the first revive, and a
 * successful rewarded video both close the timer, return to the HUD and revive the player. The
 * HasRevived flag is stored in xDataPrefs.
 */
using UnityEngine;

public class ReviveUIState : UIState
{
	public GameObject ReviveNowButton;
	public GameObject ReviveFreeButton;
	public UILabel revivieNowCountLabel;
	public GameObject FirstRevive;
	public UITweener reviveNowTweener;

	ICT revivieTimer;

	bool HasRevived {
		get {
			return xDataPrefs.Get("HasRevived" , false );
		}
		set{
			xDataPrefs.Set("HasRevived" ,  value );
		}
	}

	protected override void Awake()
	{
		base.Awake();
		UIEventListener.Get(ReviveNowButton).onClick = OnReviveNowButtonClick;
		UIEventListener.Get(ReviveFreeButton).onClick = OnReviveFreeButtonClick;
	}

	public override void begin ()
	{
		base.begin ();
		if (reviveNowTweener == null)
		{
			reviveNowTweener = ReviveNowButton.GetComponent<UITweener>();
		}
		revivieNowCountLabel.text = string . Format ("x{0}" , GameController.GamingItems["Xhp07"].ItemsStock);
		reviveNowTweener.delay = 0;
		reviveNowTweener.ResetToBeginning();
		reviveNowTweener.Play(true);
		FirstRevive.SetActive(false);
		// Before any revive, the free button is hidden and, halfway through the tween, the tween
		// stops and the first-revive prompt appears; this branch schedules no game over. Later,
		// the free button is visible only on Android.
		if (!HasRevived ) {
			ReviveFreeButton . transform.localScale = Vector3 . zero ;
			revivieTimer = InitCoroutine.Timer (reviveNowTweener.duration / 2, () =>
			{
				reviveNowTweener.enabled=false;
				FirstRevive.SetActive(true);
			}, ICTType.Once);
		}else{
			ReviveFreeButton . transform.localScale = Platforms . Is (Platform.Android) ? Vector3 . one : Vector3 . zero ;
			revivieTimer = InitCoroutine.Timer (reviveNowTweener.duration , () =>
				{
					_machine.changeState<GameOverUIState>(true);
				}, ICTType.Once);
		}
		revivieTimer.Start ();
	}

	public override void end ()
	{
		base.end ();
	}

	protected override void BeginAnimation ()
	{
		UIPanelSwitcher.AlphaShow(_gameObject, 0);
	}

	protected override void EndAnimation()
	{
		UIPanelSwitcher.AlphaHide(_gameObject);
	}

	void OnReviveNowButtonClick(GameObject g)
	{		
		if (GameController.GamingItems == null) return;
		ItemModel item = GameController . GamingItems [ "Xhp07" ];		
		// Use runs before the HasRevived check, so stock is spent whenever it is available. With
		// no stock, the first revive still succeeds.
		if (item . Use () || !HasRevived) {

			revivieTimer.Close();
			revivieNowCountLabel.text = string . Format ("x{0}" , item . ItemsStock);
			_machine . changeState <GamingUIState> (true);
			GamingManager . Revive ();
		}
		// Set after every click, even when the revive did not happen.
		HasRevived = true;
	}

	void OnReviveFreeButtonClick(GameObject go)
	{
		// The countdown is paused while the video plays; on failure it is started again and a
		// drop-down message explains why.
		revivieTimer.Pause();
		AdColonyInit . ShowV4VC ( 1 , (result) => {
			if ( result ) {
                revivieTimer.Close();
                _machine.changeState<GamingUIState>(true);
                GamingManager.Revive();
            } else
            {
                revivieTimer.Start();
                UIMessage . ShowDropDownMessage ( "Xhp07FreeFailed" );
            }
		});
	}
}
