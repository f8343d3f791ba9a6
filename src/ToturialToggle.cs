/*
 * Links a UIToggle to GameController.ShowToturial with inverted meaning: the toggle is on when the
 * tutorial is not shown.
 */
using UnityEngine;

public class ToturialToggle : MonoBehaviour {
    private UIToggle toggle;
    void Awake()
    {
        toggle = GetComponentInChildren<UIToggle>();
        EventDelegate.Add(toggle.onChange, OnTotorialToggleValueChange);
    }
    private void OnEnable()
    {
        toggle.value = !GameController.ShowToturial;
    }

    private void OnTotorialToggleValueChange()
    {
        GameController.ShowToturial = !toggle.value;
    }
}
