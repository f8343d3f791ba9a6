/*
 * Binds a UIInput to GameController.PlayerName both ways. OnEnable copies the stored name into the
 * field, and each edit writes it back through the onChange handler added in Start.
 */
using UnityEngine;

public class PlayerWidget : MonoBehaviour {
    public UIInput PlayerNameInput;

    private void Start() {
        if (PlayerNameInput == null)
            PlayerNameInput = GetComponent<UIInput>();        
        EventDelegate.Add(PlayerNameInput.onChange, PlayrNameOnChange);
    }
    void OnEnable() {
        if (PlayerNameInput == null)
            PlayerNameInput = GetComponent<UIInput>();
        string playerName = GameController.PlayerName;
        PlayerNameInput.value = playerName;
    }

    private void PlayrNameOnChange() {
        GameController.PlayerName = PlayerNameInput.value;
    }
}
