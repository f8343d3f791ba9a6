/*
 * Shows the current map's missions in a fixed list of MissionUIItem slots and reacts to their skip
 * and complete callbacks. OnEnable loads models from MissionManager and queues the items whose
 * missions are already complete. Their completion animations then play one at a time, each
 * finished animation starting the next through OnComplete.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MissionUIController : MonoBehaviour {
    List<MissionUIItem> completedMissions = new List<MissionUIItem>();
    public List<MissionUIItem> Items;
    public UISprite mapImage;
    public bool showOnEnable = true;

    void Awake()
    {
        foreach (MissionUIItem item in Items)
        {
            item.OnSkip = OnSkip;
            item.OnCompleteMission = OnComplete;
        }
    }

    void OnEnable()
    {
        mapImage.spriteName = GameController.CurrentPlayingMap.ToString();
        List<MissionModel> models = MissionManager.Instance[GameController.CurrentPlayingMap];
        completedMissions.Clear();
        // Fills exactly MapMissionsCount slots, so Items and the map's model list must each hold
        // at least that many entries.
        for (int i = 0; i < MissionManager.Instance.MapMissionsCount; i++)
        {
            Items[i].Model = models[i];
            Items[i].Refresh();
            if (Items[i].Model.IsCompleted)
            {
                completedMissions.Add(Items[i]);
            }
        }
        if (showOnEnable)
            Show();
    }

    public void Show()
    {
        if (completedMissions.Count > 0)
            completedMissions[0].PlayCompleteAnimation();
    }

    private void OnSkip(MissionModel mm, MissionUIItem item)
    {
        bool success;
        // On success the item slides out and back in, with PlayInAnimation refreshing it to show
        // the replacement mission. Otherwise the player is offered the IAP screen.
        MissionModel m = MissionManager.Skip(mm, out success);
        if (success)
        {
            item.Model = m;
            item.PlayOutAnimation(item.PlayInAnimation);
        }
        else
        {
            UIMessage.ShowNotEnoughCoins((con) => {
                if (con == UIMessage.ConformEnum.Yes) {
                    UIController.Instance.StateMachine.changeState<IAPUIState>(false);
                }
            });
        }
    }

    private void OnComplete(MissionModel mm, MissionUIItem item) {
        completedMissions.Remove(item);
        if (completedMissions.Count > 0) {
            completedMissions[0].PlayCompleteAnimation();
        }
        item.Model = MissionManager.Complete(mm);
        item.PlayOutAnimation(item.PlayInAnimation, 1f);
    }
}
