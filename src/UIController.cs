/*
 * A single persistent UI controller collects every child UIState into a state machine, starts on
 * the login screen and advances the machine each frame. Unless ads are removed, it spawns ad
 * prefabs and shows interstitials at launch and whenever Escape is pressed. Escape also asks the
 * player to confirm quitting. UIState is the base for each screen: entering a state fades it in,
 * plays its music and shows or hides the ad banner, and leaving it fades it out.
 */
using System;
using IAP;
using Lanbenex;
using UnityEngine;

// 主UI代碼
public class UIController : MonoBehaviour
{
	public static UIController Instance;
	[NonSerialized]
	private MonoStateMachine<UIController> _machine;
	public MonoStateMachine<UIController> StateMachine
	{
		get { return _machine; }
	}


	public UICamera uiCamera;
	public GameObject batch;

	void Awake()
	{
		// A second copy destroys only this component, not its GameObject, and returns before
		// touching shared state, so the first instance stays the one in Instance.
		if(Instance != null)
		{
			Destroy( this );
			return;
		}

		Instance = this;

		DontDestroyOnLoad( gameObject );
		LoadingManager.shouLoadNext = true;
		// The first UIState found is passed to the constructor and later ones are added; with no
		// UIState children, _machine stays null and the null checks skip it.
		var states = GetComponentsInChildren<UIState>();
		foreach(var item in states)
		{
			if(_machine == null)
			{
				_machine = new MonoStateMachine<UIController>( this , item );
			}
			else
			{
				_machine.addState( item );
			}
		}
		if(_machine != null)
		{
			// Login is the starting screen, whatever order the children were found in.
			_machine.changeState<LoginUIState>( true );
		}
		uiCamera = GetComponentInChildren<UICamera>();
	}

	void Start()
	{
		LoadingManager.shouLoadNext = true;

		if(!GameController.RemoveAds)
		{
			// Every prefab under a Resources folder named "Ad" is instantiated.
			var ads = Resources.LoadAll<GameObject>( "Ad" );
			foreach(var ad in ads)
			{
				if(ad != null)
				{
					Instantiate( ad );
				}
			}
		}

		batch.SetActive( true );

		OnGameLaunch();
	}

	private void UpsightManager_contentRequestLoadedEvent(string placement)
	{
	}

	private void UpsightManager_contentRequestFailedEvent(string placement , string error)
	{
		if(placement == "appgratis")
		{
			Debug.Log( "No appgratis placement, call game_launch placement." );

			OnGameLaunch();
		}
	}

	private void UpsightManager_contentDismissedEvent(string placement , string dismissType)
	{
		if(placement == "appgratis" && dismissType.Contains( "NoContentTriggeredDismiss" ))
		{
			Debug.Log( "No appgratis placement, call game_launch placement." );

			OnGameLaunch();
		}
	}

	private void OnGameLaunch()
	{
		if(!GameController.RemoveAds)
		{
			ChartboostManager.Instance.ShowInterstitial( true );
		}
	}

	void Update()
	{
		if(_machine != null)
		{
			_machine.update( Time.deltaTime );
		}

		// On Escape an interstitial is shown first, then the confirmation; prefs are saved only on
		// Yes, and before Application.Quit.
		if(Input.GetKeyUp( KeyCode.Escape ))
		{
			if(!GameController.RemoveAds)
			{
				ChartboostManager.Instance.ShowInterstitial( false );
			}

			UIMessage.ShowConform( "msg-quit" , (a) =>
				{
					if(a == UIMessage.ConformEnum.Yes)
					{
						xDataPrefs.SaveAll();
						
						Application.Quit();
					}
				} , false );
		}
	}

	void OnDestroy()
	{
	}

	public void ShowMissionsOnMap(GameMap shoudLoadLevelName)
	{
		GameController.CurrentPlayingMap = shoudLoadLevelName;
		// This relies on Awake having built the machine; there is no null check here or in
		// ShowSaleUI.
		_machine.changeState<MissionUIState>( false );
	}

	public void ShowSaleUI()
	{
		// The sale screen opens only once IAPInitialize reports ready; otherwise the call does
		// nothing.
		if(IAPInitialize.IsReady)
		{
			_machine.changeState<SaleUIState>( false );
		}
	}
}

//UI狀態機父類
public class UIState : MonoState<UIController>
{
	protected GameObject _gameObject;
	protected Transform _transform;
	public AudioClip BGMAudio;
	public bool ShowAd = true;
	protected virtual void Awake()
	{
		_gameObject = gameObject;
		_transform = transform;
	}

	protected virtual void Start()
	{
		_transform.localPosition = Vector3.zero;

		// A state that is not active when it starts is faded out at once, so only the current
		// screen stays visible.
		if(!isActived)
		{
			UIPanelSwitcher.AlphaHide( _gameObject , null );
		}
	}

	public override void begin()
	{
		// begin can run before this state's Awake has cached _gameObject, so it is filled in here.
		if(_gameObject == null)
		{
			_gameObject = gameObject;
		}

		base.begin();
		BeginAnimation();
		PlayBGM();

		// If no AdManager exists, the banner is left alone; otherwise ShowAd (true by default)
		// decides whether it is shown or hidden.
		if(AdManager.instance != null)
		{
			if(ShowAd)
				AdManager.instance.show();
			else
				AdManager.instance.hide();
		}
	}

	public override void end()
	{
		base.end();
		EndAnimation();
	}

	protected virtual void BeginAnimation()
	{
		UIPanelSwitcher.AlphaShow( _gameObject , 0f );
	}

	protected virtual void PlayBGM()
	{
		if(BGMAudio != null)
		{
			AudioController.PlayBGM( BGMAudio );
		}
	}
	protected virtual void EndAnimation()
	{
		UIPanelSwitcher.AlphaHide(_gameObject);
	}

	public override void update(float deltaTime)
	{
	}
}
