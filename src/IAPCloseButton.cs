/*
 * Click closes the IAP screen through the MainMenuUIController found on the hierarchy root in
 * Awake.
 */
using UnityEngine;

public class IAPCloseButton : MonoBehaviour {

    MainMenuUIController controller;
    // Use this for initialization
    void Awake()
    {
        controller = transform.root.GetComponent<MainMenuUIController>();
    }

    void OnClick()
    {
        controller.ShowIAPs(false);
    }
}
