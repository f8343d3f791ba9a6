/*
 * Click hides the panel chosen in the inspector, Mission by default, through the
 * MainMenuUIController on the hierarchy root.
 */
using UnityEngine;

public class MainMenuPanelHideButton : MonoBehaviour
{
    public MainMenuPanels panel = MainMenuPanels.Mission;
    private MainMenuUIController controller;

    // Use this for initialization
    void Awake()
    {
        controller = transform.root.GetComponent<MainMenuUIController>();
    }


    void OnClick()
    {
        controller.HidePanel(panel);

    }
}
