/*
 * A main-menu button tied to one GameMap. Clicking it asks the root UIController to show that
 * map's missions, and the daily-map button is greyed out when the daily map is unavailable.
 */
using LitJson;
using UnityEngine;

public class MainMenuMapButton : MonoBehaviour {
    public GameMap ShoudLoadLevelName;

    private UIController controller;

    void Awake() {
        if (enabled) {
            name = ShoudLoadLevelName.ToString();
            controller = transform.root.GetComponent<UIController>();
        }
    }

    private void OnClick() {
        if (enabled) {
            controller.ShowMissionsOnMap(ShoudLoadLevelName);
        }
    }

    void OnEnable() {
        if (enabled && ShoudLoadLevelName == GameMap.DailyMap && !DailyUtility.DailyAvliable()) {
            GetComponent<UIButton>().isEnabled = false;
        }
    }
}
