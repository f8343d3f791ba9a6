/*
 * Shows Facebook mission slots on a map button, for the map of the nearest MainMenuMapButton above
 * it. Each slot is the parent of an icon texture. OnEnable hides every slot, then activates one
 * slot per mission up to two, and enables the "more" label when there are three or more.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFacebookMapMission : MonoBehaviour {
    public UITexture[] facebookIcon;
    private GameObject[] facebookItems;
    public UILabel more;
    private MainMenuMapButton mapButton;
    List<FacebookMissionModel> facebookMissions;

    void Awake() {
        mapButton = NGUITools.FindInParents<MainMenuMapButton>(transform);
        facebookItems = new GameObject[facebookIcon.Length];
        for (int i = facebookIcon.Length - 1; i >= 0; i--) {
            facebookItems[i] = facebookIcon[i].cachedTransform.parent.gameObject;
            facebookItems[i].SetActive(false);
        }
    }

    void OnEnable() {
        more.enabled = false;
        for (int i = facebookIcon.Length - 1; i >= 0; i--) {
            facebookItems[i].SetActive(false);
        }
        facebookMissions = MissionManager.GetGameMapFacebookMissions(mapButton.ShoudLoadLevelName);
        if (facebookMissions != null) {
            int count = facebookMissions.Count;
            more.enabled = count >= 3;
            for (int i = 0; i < Mathf.Min(2, count); i++) {
                facebookItems[i].SetActive(true);
            }
        }
    }
}
