/*
 * Countdown label for the daily mode: while the daily is unavailable it shows the time left until
 * DailyUtility.DailyStartDateTimeUtc, refreshed every 30 frames; otherwise the label is hidden.
 */
using UnityEngine;
using System;

public class DailyRemainingTime : MonoBehaviour
{
    UILabel label;
    DateTime dailyAvliableTime;
    void Awake()
    {
        label = GetComponent<UILabel>();
    }
    void OnEnable()
    {
        if (!DailyUtility.DailyAvliable())
        {

            label.enabled = true;
            dailyAvliableTime = DailyUtility.DailyStartDateTimeUtc;
        }
        else
        {

            label.enabled = false;

        }


    }

    void UpdateLabel()
    {
        var resetTimeTimeSpan = dailyAvliableTime - DateTime.UtcNow;
        // TimeSpan.Hours drops whole days, so 26 hours left shows as 02.
        label.text = String.Format("{0:00}:{1:00}:{2:00}", (Mathf.Clamp(resetTimeTimeSpan.Hours, 0, 24)), resetTimeTimeSpan.Minutes, resetTimeTimeSpan.Seconds);
    }

    void Update()
    {
        if (label.enabled)
            if (Time.frameCount % 30 == 0)
            {
                UpdateLabel();
            }
    }

}
