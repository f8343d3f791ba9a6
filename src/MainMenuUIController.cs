/*
 * Drives the main menu. It streams a replacement atlas from an asset bundle, indexes child panels
 * by a leading digit in their names, and switches between panels through UIPanelSwitcher. Every
 * panel lookup goes through the panels dictionary filled in Awake. The IAP panel is shown by
 * playing its tweener forward and hidden when the reverse play finishes, and OnDestroy releases
 * the atlas and bundle loaded by the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MainMenuUIController : MonoBehaviour {
    public  UITweener                                IAPTweener;
    public  UIAtlas                                  mainMenuAtlas;
    private WWW                                      mainUIAtlas;
    private Dictionary<int, GameObject>              panels = new Dictionary<int, GameObject>();

    /// <summary>
    /// Loads the bundle with version 0 from the cache or from streaming assets. It then points
    /// mainMenuAtlas at the bundle's atlas so sprites that use it resolve, and sets
    /// LoadingManager.shouLoadNext to let loading continue.
    /// </summary>
    IEnumerator LoadMainUIAsset() {
        string filePath = Application.streamingAssetsPath + "/MainAtlas.unity3d";
        filePath = Utils.PlatformWWWPath(filePath);
        mainUIAtlas = WWW.LoadFromCacheOrDownload(filePath, 0);
        yield return mainUIAtlas;
        GameObject assetObject = mainUIAtlas.assetBundle.mainAsset as GameObject;
        mainMenuAtlas.replacement = assetObject.GetComponent<UIAtlas>();
        LoadingManager.shouLoadNext = true;
        yield return mainUIAtlas;
    }

    void Awake()
    {
        StartCoroutine(LoadMainUIAsset());

        // Only children whose name starts with a digit become panels, keyed by that digit; a child
        // named "2Something" gets key 2. Add throws if two children share a digit, and each panel
        // starts inactive.
        foreach (Transform t in transform) {
            int n = 0;
            if (int.TryParse(t.name.Substring(0, 1), out n)) {
                panels.Add(n, t.gameObject);
                t.gameObject.SetActive(false);
            }
        }

        UIPanelSwitcher.DropShow(panels[(int)MainMenuPanels.CreateUserUI], 0f);

        // When the menu is entered after a game has started, the user-creation panel is swapped
        // for the main menu and destroyed once the switch finishes.
        if (GameController.GameStarted) {
            SwitchPanels(MainMenuPanels.CreateUserUI, MainMenuPanels.MenuUI,
                () => {
                    Destroy(panels[(int)MainMenuPanels.CreateUserUI]);
                }
            );
        }

        EventDelegate.Set(IAPTweener.onFinished, () => {
            if (IAPTweener.direction == AnimationOrTween.Direction.Reverse) {
                IAPTweener.gameObject.SetActive(false);
            }
        });
    }

    public void ShowMissionsOnMap(GameMap ShoudLoadLevelName)
    {
        GameController.CurrentPlayingMap = ShoudLoadLevelName;
        GameObject p = panels[(int)MainMenuPanels.Mission];
        UIPanelSwitcher.DropShow(p, 0f);
    }

    public void HidePanel(MainMenuPanels toHide, Action callBack = null) {
        GameObject p = panels[(int)toHide];
        UIPanelSwitcher.DropHide(p, callBack);
    }

    public void SwitchPanels(GameObject from, GameObject to, Action callBack = null) {
        UIPanelSwitcher.DropSwitch(from, to, callBack);
    }

    public void SwitchPanels(MainMenuPanels from, MainMenuPanels to, Action callBack = null) {
        GameObject fg = panels[(int)from];
        GameObject tg = panels[(int)to];
        // Unity's == reports destroyed objects as null, so this skips panels such as the destroyed
        // user-creation panel; a key missing from the dictionary still throws above.
        if (fg != null && tg != null) {
            SwitchPanels(fg, tg, callBack);
        }
    }

    public void SwitchPanels(GameObject from, MainMenuPanels to, Action callBack = null) {
        GameObject tg = panels[(int)to];
        if (tg != null) {
            SwitchPanels(from, tg, callBack);
        }
    }

    public void SwitchPanels(MainMenuPanels[] froms, MainMenuPanels to, Action callBack = null) {
        List<GameObject> fromGs = new List<GameObject>();
        GameObject toG = panels[(int)to];
        foreach (MainMenuPanels mmp in froms) {
            GameObject g = panels[(int)mmp];
            if (g != null) {
                fromGs.Add(g);
            }
        }
        if (toG != null) {
            UIPanelSwitcher.DropSwitch(fromGs.ToArray(), toG, callBack);
        }
    }

    public void ShowIAPs(bool show) {
        // The object is activated before playing forward. Hiding is left to the onFinished handler
        // set in Awake, so the reverse animation can play out first.
        if (show) {
            IAPTweener.gameObject.SetActive(show);
        }
        IAPTweener.Play(show);
    }

    /// <summary>
    /// Clears the atlas replacement before unloading the bundle with Unload(true), which also
    /// destroys objects loaded from it, then frees unreferenced assets.
    /// </summary>
    void OnDestroy() {
        mainMenuAtlas.replacement = null;
        mainMenuAtlas.spriteMaterial = null;
        mainUIAtlas.assetBundle.Unload(true);
        mainUIAtlas.Dispose();
        mainUIAtlas = null;
        Resources.UnloadUnusedAssets();
    }
}
