/*
 * Binds a UISlider both ways to GameController.AimSensitivity with a 0.5 offset: moving the slider
 * stores value minus 0.5, and each frame (and on enable) the slider is set back to sensitivity
 * plus 0.5.
 */
using UnityEngine;

public class AimAimSensitivitySlider : MonoBehaviour
{
    private UISlider aimAimSensitivitySlider;
    void Awake()
    {
        aimAimSensitivitySlider = GetComponent<UISlider>();

        EventDelegate.Add(aimAimSensitivitySlider.onChange, OnAimAimSensitivityChange);
    }



    void OnEnable()
    {
        Update();
    }

    public void OnAimAimSensitivityChange()
    {

        GameController.AimSensitivity = aimAimSensitivitySlider.value - 0.5f;
    }

    void Update()
    {
        aimAimSensitivitySlider.value = GameController.AimSensitivity + 0.5f;

    }
}
