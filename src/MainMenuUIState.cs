/*
 * Main menu state: the single-player button opens the map, the mute toggle writes
 * AudioController.Mute, and the store opens IAPUIState on the shared UIController machine with
 * false passed to changeState. begin syncs the toggle from the saved mute value.
 */
using UnityEngine;

public class MainMenuUIState : UIState
{
    public UIToggle muteToggle;
    public GameObject singlePlayerButton;


    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(singlePlayerButton).onClick = SinglePlayerButtonClicked;
    }

    public override void begin()
    {
        base.begin();
        muteToggle.value = AudioController.Mute;
    }

    public void SinglePlayerButtonClicked(GameObject o)
    {
        _machine.changeState<MapUIState>(true);
    }

    public void OnMuteCheckBoxChanged()
    {
        // Reads the toggle that fired the NGUI callback through UIToggle.current.
        AudioController.Mute = UIToggle.current.value;
    }

    public void OnStoreButtonClicked()
    {
        UIController.Instance.StateMachine.changeState<IAPUIState>(false);
    }
}
