using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class DebugTimePassed : MonoBehaviour
{
    UILabel label;
    // Use this for initialization
    void Start()
    {
        label = GetComponent<UILabel>();
    }

    // Update is called once per frame

    void Update()
    {
        // Refreshed every frame from GamingManager's elapsed-time string.
        label.text = GamingManager.PassedTimeString;
    }
}
