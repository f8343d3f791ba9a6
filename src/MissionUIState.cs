/*
 * Mission screen: a click on the background returns to the previous state, and continue opens
 * weapon selection.
 */
using UnityEngine;

public class MissionUIState : UIState
{

    public GameObject bg;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(bg).onClick = OnBackButtonClicked;
    }

    public override void update(float deltaTime)
    {
    }

    public void OnBackButtonClicked(GameObject o)
    {
        _machine.changeToPreviousState();
    }

    public void OnContinueButtonClicked()
    {
        _machine.changeState<ChooseGunUIState>(true);
    }
}
