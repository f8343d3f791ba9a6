/*
 * Bootstrap component: it keeps its GameObject across scene loads, adds InitCoroutine at once so
 * the timer list exists, then loads the UI scene additively in Start.
 */
using UnityEngine;


public class Initialize : MonoBehaviour
{
    AsyncOperation asyncUIOp;

    void Awake()
    {
        DontDestroyOnLoad(this);
        // AddComponent runs InitCoroutine's Awake right away, so Timers is ready before any Start
        // method runs.
        gameObject.AddComponent<InitCoroutine>();
    }

    void Start()
    {
        asyncUIOp = Application.LoadLevelAdditiveAsync(GameScene.UI.ToString());
    }
}
