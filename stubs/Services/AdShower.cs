// Stand-in for the ad service (not its SDK): it shows no ad and reports every video as watched.
using System;
using UnityEngine;

public class AdShower
{
    public static readonly AdShower Instance = new AdShower();
    public static int Count { get; private set; }

    /// <summary>Counts a chance to show an interstitial ad; none is shown.</summary>
    public static void CountOne() { Count++; }

    /// <summary>Reports the reward video as watched: calls onReward and returns true.</summary>
    public bool ShowRewardVideo(Action<string> onReward)
    {
        Debug.Log("AdShower ShowRewardVideo");
        onReward("watched");
        return true;
    }

    public bool ShowAd_ReturnResult()
    {
        Debug.Log("AdShower ShowAd_ReturnResult");
        return true;
    }
}
