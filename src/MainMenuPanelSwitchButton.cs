/*
 * Click asks the MainMenuUIController on the hierarchy root, cached in Awake, to switch from the
 * inspector-set Froms panels to ToPanelName, which defaults to MenuUI.
 */
using UnityEngine;

public class MainMenuPanelSwitchButton : MonoBehaviour
{
    public MainMenuPanels[] Froms;
    private MainMenuUIController controller;
    public MainMenuPanels ToPanelName = MainMenuPanels.MenuUI;

    // Use this for initialization
    void Awake()
    {
        controller = transform.root.GetComponent<MainMenuUIController>();
    }

    // Use this for initialization
    void Start()
    {

    }


    void OnClick()
    {
        controller.SwitchPanels(Froms, ToPanelName);

    }
}
