using UnityEngine;

/// <summary>
/// Detect touch's double click for NGUI, 同时可以检测单击.
/// </summary>
public class NGUIDoubleClickTest : MonoBehaviour
{
    /// <summary>
    /// Logs which NGUI touch message arrives, to tell single taps from double taps.
    /// </summary>
    void OnClick()
    {
        print("Click");
    }
    void OnDoubleClick()
    {
        print("DoubleClick");
    }
    
    
}
