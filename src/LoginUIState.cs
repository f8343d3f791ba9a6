/*
 * Name entry screen: the free button stores the typed name in GameController.PlayerName and opens
 * the main menu, while an empty name shows the "InvalidName" alert instead. begin pre-fills the
 * field with the saved name. The listeners are assigned with =, which replaces any earlier click
 * handlers on those buttons.
 */
using UnityEngine;

public class LoginUIState : UIState
{
    public GameObject FreeButton;
    public GameObject FBButton;
    public UIInput input;

    void ChangePanel()
    {
        _machine.changeState<MainMenuUIState>(true);
    }

    protected override void Start()
    {
        base.Start();
    
        UIEventListener.Get(FreeButton).onClick = FreeGo;
        UIEventListener.Get(FBButton).onClick = FBGo;

    }

    void FreeGo(GameObject go){

        if (string.IsNullOrEmpty(input.value)){
      
            UIMessage.ShowAlert ("InvalidName");
            return;
        }

        GameController.PlayerName = input.value;
        ChangePanel();

    }

    void FBGo(GameObject go){

    }

    public override void update(float deltaTime)
    {
	
    }

    public override void begin()
    {
        base.begin();
        input.value = GameController.PlayerName;
        if (!GameController.GameStarted)
        {
        }
    }

    public override void end()
    {
        base.end();

    }
}
